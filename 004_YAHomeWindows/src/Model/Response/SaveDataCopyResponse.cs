/*
 * Save data copy response, in which the JSON "Result" value maps to CopyResult.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataCopyResponse : SaveDataResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool CopyResult { get; set; }
    }
}
