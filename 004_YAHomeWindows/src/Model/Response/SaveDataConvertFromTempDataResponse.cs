/*
 * Response to converting temporary data into save data, in which JSON "Result" maps to
 * ConvertResult.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataConvertFromTempDataResponse : SaveDataResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool ConvertResult { get; set; }
    }
}
