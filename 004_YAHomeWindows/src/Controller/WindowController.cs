/*
 * Singleton that reports window and client-area sizes, the top offset, validity and enlarged state
 * by reading them from a WindowHelper built from WindowSettings. SetLogSettings must run before
 * any property is read, because until then mWindowHelper is null and every getter throws
 * NullReferenceException. Each call replaces the helper, so later reads reflect the newest
 * settings.
 */
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.Controller
{
    public class WindowController
    {
        private WindowHelper mWindowHelper;
        /// <summary>
        /// クライアント領域幅
        /// </summary>
        public int ClientAreaWidth => mWindowHelper.ClientAreaWidth;
        /// <summary>
        /// クライアント領域高さ
        /// </summary>
        public int ClientAreaHeight => mWindowHelper.ClientAreaHeight;
        /// <summary>
        /// WPFウィンドウ幅
        /// </summary>
        public int WindowWidth => mWindowHelper.WindowWidth;
        /// <summary>
        /// WPFウィンドウ高さ
        /// </summary>
        public int WindowHeight => mWindowHelper.WindowHeight;
        /// <summary>
        /// ウィンドウのタイトルバーの高さ + クライアント領域の上の隙間の高さ
        /// </summary>
        public int TopDispNum => mWindowHelper.TopDispNum;
        /// <summary>
        /// ウィンドウ情報が有効ならTrue、無効ならFalseを返します。
        /// </summary>
        public bool IsValid => mWindowHelper.IsValid;
        /// <summary>
        /// 拡大した状態ならTrue、拡大していない状態ならFalse。
        /// </summary>
        public bool IsLarge => mWindowHelper.IsLargeWindow;

        private static readonly WindowController mInstance = new WindowController();
        public static WindowController Instance => mInstance;

        private WindowController()
        {
        }

        /// <summary>
        /// 設定を反映させる
        /// </summary>
        /// <param name="settings"></param>
        public void SetLogSettings(WindowSettings settings)
        {
            // A new helper is built on each call and the previous one is dropped rather than
            // updated.
            this.mWindowHelper = new WindowHelper(settings);
        }
    }
}
