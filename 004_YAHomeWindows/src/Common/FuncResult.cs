/*
 * Groups integer result codes. OK is 0, NG and ExceptionOccurred are negative, and 1 to 3 report
 * cancel and authorization outcomes. Codes from 10001 upward name specific failures, and the
 * nested ParamError class numbers invalid parameters from 20001 upward.
 */
namespace YAHomeWindows.Common
{
    /// <summary>
    /// 各種処理の処理結果クラス
    /// </summary>
    public class FuncResult
    {
        public const int NG = -1;
        public const int OK = 0;
        public const int Cancel = 1;
        public const int Authorized = 2;
        public const int Unauthorized = 3;
        public const int ApplicationIdNotFound = 10001;
        public const int OriginalFileNotFound = 10002;
        public const int ThumbnailFileNotFound = 10003;
        public const int IllegalParameter = 10004;
        public const int AlbumIdNotFound = 10005;
        public const int ReceiveDataError = 10006;
        public const int UnsupportedImageFormat = 10007;
        public const int AutoLayoutError = 10008;

        /// <summary>
        /// A separate value from NG, so callers comparing codes can tell a caught exception apart
        /// from a plain failure.
        /// </summary>
        public const int ExceptionOccurred = -9999;

        /// <summary>
        /// ログイン認証やユーザ作成時などのパラメータエラー
        /// </summary>
        public class ParamError
        {
            /// <summary>
            /// Each ParamError code names the parameter that failed, in one sequence from 20001 to
            /// 20012.
            /// </summary>
            public const int UserId = 20001;
            public const int MailAddress = 20002;
            public const int Password = 20003;
            public const int Token = 20004;
            public const int LoginInfo = 20005;
            public const int AlbumData = 20006;
            public const int BookData = 20007;
            public const int LocalSaveData = 20008;
            public const int SaveId = 20009;
            public const int AlbumId = 20010;
            public const int DwSid = 20011;
            public const int DwSecureToken = 20012;
        }
    }
}
