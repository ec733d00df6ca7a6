using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Photo deletion result. Result maps to DeleteResult.
    /// </summary>
    public class DeletePhotoDataResponse : WebApiResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool DeleteResult { get; set; }

        /// <summary>
        /// Bound as a bool from the JSON key Code.
        /// </summary>
        public bool Code { get; set; }
    }
}
