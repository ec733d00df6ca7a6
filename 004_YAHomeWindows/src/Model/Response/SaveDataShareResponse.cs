/*
 * Share response, in which the JSON "Result" value maps to ShareResult.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataShareResponse : SaveDataResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool ShareResult { get; set; }
    }
}
