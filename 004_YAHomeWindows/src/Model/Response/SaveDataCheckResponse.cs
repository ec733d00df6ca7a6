/*
 * Save data check response, in which the JSON "Result" value maps to CheckResult.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataCheckResponse : SaveDataResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool CheckResult { get; set; }
    }
}
