using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Photo deletion result. Result keeps the inherited result code; the flag comes from DeleteResult.
    /// </summary>
    public class DeletePhotoDataResponse : WebApiResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        public bool DeleteResult { get; set; }

        /// <summary>
        /// Bound as a bool from the JSON key Code.
        /// </summary>
        public bool Code { get; set; }
    }
}
