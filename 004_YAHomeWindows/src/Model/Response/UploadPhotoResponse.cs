using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Upload result mapped from Result.
    /// </summary>
    public class UploadPhotoResponse : WebApiResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool UploadResult { get; set; }
    }
}
