/*
 * Server response reporting the status of the automatic layout that runs after upload.
 */
using YAHomeWindows.Common;

namespace YAHomeWindows.Model.Response
{
    public class AutoLayoutStatusResponse : WebApiResponseBase
    {
        /// <summary>
        /// アップロード完了後に実行された自動レイアウトのステータス
        /// </summary>
        public AutoLayoutStatus Status { get; set; }
    }
}
