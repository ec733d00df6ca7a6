/*
 * Forwards usage log events to a FirebaseLogWindow, but only for the retailer whose ID in the
 * application settings equals FF_RETAILER_ID. Initialize must be called once the application
 * settings are loaded: it decides IsSendLog and creates the window only when sending is on. Every
 * send method returns silently unless IsSendLog is set and the window exists, so calls made before
 * Initialize or for other retailers do nothing.
 */
using YAHomeWindows.Common;
using YAHomeWindows.View.Windows;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// FirebaseApiデータアクセスクラス
    /// </summary>
    public class FirebaseLogAccessor
    {
        /// <summary>シングルトンインスタンス</summary>
        private static readonly FirebaseLogAccessor mInstance = new FirebaseLogAccessor();

        /// <summary>ログ送信対象のリテーラーID</summary>
        private readonly string FF_RETAILER_ID = "0";

        private FirebaseLogWindow mLogWebView { get; set; }

        /// <summary>ログ送信情報</summary>
        private bool IsSendLog { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FirebaseLogAccessor()
        {
        }

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static FirebaseLogAccessor Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // The decision is taken once here; a later change to the retailer ID has no effect
            // until Initialize runs again.
            IsSendLog = CheckSendLog();
            if (!IsSendLog)
            {
                return;
            }

            // The window is the only object that sends; for other retailers it is never created
            // and stays null.
            mLogWebView = new FirebaseLogWindow();
        }

        /// <summary>
        /// ログ送信アプリを終了させる
        /// </summary>
        public void Close()
        {
            // Null when Initialize was never called or sending is off, so there is nothing to
            // close.
            if (mLogWebView == null)
            {
                return;
            }

            mLogWebView.Close();
        }

        /// <summary>
        /// リテーラーIDがログ送信対象か確認処理
        /// </summary>
        /// <returns></returns>
        public bool CheckSendLog()
        {
            // Plain ordinal string equality, so "0" matches but " 0" or "00" does not.
            if (ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId == this.FF_RETAILER_ID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ボタン押下ログ送信
        /// </summary>
        /// <param name="screenId">画面ID</param>
        /// <param name="btnNum">ボタンコード</param>
        /// <param name="btnName">ボタン動作名</param>
        /// <param name="dataId">データID</param>
        public void SendButtonTapLog(Log_ScreenId screenId, string btnNum, string btnName, string dataId = null)
        {
            if (!IsSendLog)
            {
                return;
            }

            if (mLogWebView == null)
            {
                return;
            }

            // The enum goes out as its integer value, so the numbering of Log_ScreenId is what the
            // window receives.
            mLogWebView.SendButtonTapLog((int)screenId, btnNum, btnName, dataId);
        }

        /// <summary>
        /// 本プリ作成写真ログ送信処理
        /// </summary>
        /// <param name="firsts">取込写真枚数</param>
        /// <param name="layouted">アルバム掲載写真枚数</param>
        /// <param name="not_layouted">アルバム未掲載写真枚数</param>
        public void SendLayoutedPhotoLog(string firsts, string layouted, string not_layouted)
        {
            if (!IsSendLog)
            {
                return;
            }

            if (mLogWebView == null)
            {
                return;
            }

            mLogWebView.SendLayoutedPhotoLog(firsts, layouted, not_layouted);
        }

        /// <summary>
        /// ログイン情報ログ送信処理
        /// </summary>
        /// <param name="seqId">注文連番</param>
        /// <param name="uid">uid</param>
        public void SendLoginLog(string seqId, string uid)
        {
            if (!IsSendLog)
            {
                return;
            }

            if (mLogWebView == null)
            {
                return;
            }

            mLogWebView.SendLoginLog(seqId, uid);
        }

        /// <summary>
        /// 注文完了情報ログ送信処理
        /// </summary>
        public void SendOrderCompleteLog()
        {
            if (!IsSendLog)
            {
                return;
            }

            if (mLogWebView == null)
            {
                return;
            }

            mLogWebView.SendCompleteOrderLog();
        }
    }
}
