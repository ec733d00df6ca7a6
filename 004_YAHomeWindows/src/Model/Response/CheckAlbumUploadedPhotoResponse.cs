/*
 * Server response holding the per-photo check results for one application and album. The result
 * list has no default, so it stays null when the response omits it.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class CheckAlbumUploadedPhotoResponse : WebApiResponseBase
    {
        /// <summary>
        /// アプリケーションID
        /// </summary>
        public string ApplicationId { get; set; } = string.Empty;

        /// <summary>
        /// アルバムID
        /// </summary>
        public string AlbumId { get; set; } = string.Empty;

        /// <summary>
        /// チェック結果一覧
        /// </summary>
        public List<CheckResultItem> CheckResultList { get; set; }
    }
}
