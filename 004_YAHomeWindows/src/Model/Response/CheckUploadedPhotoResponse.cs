/*
 * Server response giving the per-photo check results for one application ID. The result list has
 * no default.
 */
using System;
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class CheckUploadedPhotoResponse : WebApiResponseBase
    {
        /// <summary>
        /// アプリケーションID
        /// </summary>
        public string ApplicationId { get; set; } = string.Empty;

        /// <summary>
        /// チェック結果一覧
        /// </summary>
        public List<CheckResultItem> CheckResultList { get; set; }
    }
}
