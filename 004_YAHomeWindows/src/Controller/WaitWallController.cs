/*
 * Shows and hides two named overlays in the main window, a wall grid and a wait dialog, and can be
 * called from any thread. Initialize must run first; until then, or when the object passed is not
 * a Window, every show and hide call does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Common;
using YAHomeWindows.View.Dialog;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// 待機画面表示制御
    /// </summary>
    public class WaitWallController
    {
        /// <summary>
        /// WaitWallController用
        /// </summary>
        private static readonly WaitWallController mInstance = new WaitWallController();

        // 親画面
        private DependencyObject mParentWindow;

        /// <summary>
        /// WaitWallController用
        /// </summary>
        /// <returns></returns>
        public static WaitWallController Instance { get { return mInstance; } }

        /// <summary>
        /// 初期化フラグ
        /// </summary>
        public bool Initialized { get; private set; }

        private WaitWallController()
        {
        }

        /// <summary>
        /// 親画面から初期化
        /// </summary>
        /// <param name="parentWindow"></param>
        public void Initialize(DependencyObject parentWindow)
        {
            // The as cast leaves the field null for an argument that is not a Window, but
            // Initialized is set to true either way.
            mParentWindow = parentWindow as Window;
            Initialized = true;
        }

        /// <summary>
        /// 待機壁画面表示
        /// </summary>
        public void ShowWall()
        {
            YALog.AppLog.Instance.Trace("ShowWall");
            // Dispatcher.Invoke runs the change synchronously on the window's UI thread, so the
            // call returns only after the overlay is visible; the element is looked up by name on
            // each call.
            mParentWindow?.Dispatcher.Invoke(new System.Action(() =>
            {
                (((Window)mParentWindow).FindName("Wall") as Grid).Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 待機壁画面非表示
        /// </summary>
        public void HideWall()
        {
            YALog.AppLog.Instance.Trace("HideWall");
            // Collapsed hides the grid and also removes it from layout.
            mParentWindow?.Dispatcher.Invoke(new System.Action(() =>
            {
                (((Window)mParentWindow).FindName("Wall") as Grid).Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// 待機画面表示
        /// </summary>
        public void ShowWaitWall()
        {
            YALog.AppLog.Instance.Trace("ShowWaitWall");
            // WaitWallDialog is a separate element from Wall, so each can be shown or hidden on
            // its own.
            mParentWindow?.Dispatcher.Invoke(new System.Action(() =>
            {
                (((Window)mParentWindow).FindName("WaitWallDialog") as WaitWallDialog).Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// 待機画面非表示
        /// </summary>
        public void HideWaitWall()
        {
            YALog.AppLog.Instance.Trace("HideWaitWall");
            mParentWindow?.Dispatcher.Invoke(new System.Action(() =>
            {
                (((Window)mParentWindow).FindName("WaitWallDialog") as WaitWallDialog).Visibility = Visibility.Collapsed;
            }));
        }
    }
}
