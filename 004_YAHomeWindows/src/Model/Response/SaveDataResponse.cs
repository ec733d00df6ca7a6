/*
 * Save response, in which the JSON "Result" value maps to SaveResult.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataResponse : SaveDataResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool SaveResult { get; set; }
    }
}
