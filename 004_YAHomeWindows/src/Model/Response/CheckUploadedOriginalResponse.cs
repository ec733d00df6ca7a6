/*
 * Server response telling whether originals are already uploaded, with the related device photo
 * list, which has no default.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class CheckUploadedOriginalResponse : WebApiResponseBase
    {

        /// <summary>
        /// true:アップロード済み　false:未アップロード
        /// </summary>
        public bool Uploaded { get; set; }

        /// <summary>
        /// 写真データ一覧
        /// </summary>
        public List<ApplicationDevicePhoto> ApplicationDevicePhotoList { get; set; }
    }
}
