using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Upload result. Result keeps the inherited result code; the flag comes from UploadResult.
    /// </summary>
    public class UploadPhotoResponse : WebApiResponseBase
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        public bool UploadResult { get; set; }
    }
}
