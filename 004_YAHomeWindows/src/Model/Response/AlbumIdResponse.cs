using System;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// アルバムID取得レスポンスクラス
    /// </summary>
    public class AlbumIdResponse : WebApiResponseBase
    {
        /// <summary>
        /// アプリケーションID
        /// </summary>
        public string ApplicationId { get; set; } = string.Empty;

        /// <summary>
        /// アルバムID
        /// </summary>
        public string AlbumId { get; set; } = string.Empty;
    }
}
