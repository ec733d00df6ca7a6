/*
 * Fills the bookshelf's album area with one item, chosen from the login state and from
 * BookshelfController.Instance. When logged in it shows saved edit data, or the sample if there is
 * none. When logged out it shows temporarily saved data, or the sample if there is none. The
 * caption area switches between one combined caption and a left/right pair, depending on whether
 * saved or temporary data exists. The new-album button sends a tap log and then hands the click to
 * the host through NewAlbumClick.
 */
using System.Windows;
using System.Windows.Controls;
using YALog;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// BookshelfMainAreaControl.xaml の相互作用ロジック
    /// </summary>
    public partial class BookshelfMainAreaControl : UserControl
    {
        /// <summary>
        /// A fixed screen id that tags the new-album tap log.
        /// </summary>
        Log_ScreenId screenId = Log_ScreenId.Top;

        /// <summary>
        /// 新規作成ボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler NewAlbumClick;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public BookshelfMainAreaControl()
        {
            InitializeComponent();

            // AlbumArea keeps its XAML content until the host calls LoginState or LogoutState,
            // because those methods are what place an item in it.
            InitializeControl();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeControl()
        {
        }

        /// <summary>
        /// ログイン状態にする
        /// </summary>
        public void LoginState()
        {
            AppLog.Instance.Start();

            // The logged-in path checks only HasSaveData, so temporary data is never shown while
            // logged in.
            if (BookshelfController.Instance.HasSaveData)
            {
                // 編集データあり
                AppLog.Instance.Trace("******** ○○○○編集データあり ********");
                SetAlbumArea();
            }
            else
            {
                // 編集データなし
                AppLog.Instance.Trace("******** ●●●●編集データ無し ********");
                SetSampleArea();
            }

            // キャプションエリアを表示状態にする
            SetCaptionAreaVisibility();
        }

        /// <summary>
        /// ログアウト状態にする
        /// </summary>
        public void LogoutState()
        {
            AppLog.Instance.Start();

            // The logged-out path checks only HasTempData, so saved edit data is never shown while
            // logged out.
            if (BookshelfController.Instance.HasTempData)
            {
                // 一時保存データあり
                AppLog.Instance.Trace("******** ○○○○一時保存データあり ********");
                SetTempArea();
            }
            else
            {
                // 一時保存データなし
                AppLog.Instance.Trace("******** ●●●●一時保存データ無し ********");
                SetSampleArea();
            }

            // キャプションエリアを非表示にする
            SetCaptionAreaVisibility(false);
        }

        /// <summary>
        /// アルバムエリア設定
        /// </summary>
        private void SetAlbumArea()
        {
            // Clearing first keeps a single item in the area. It also detaches any earlier child,
            // so re-adding an instance the controller still holds does not fail because the
            // element already has a parent.
            AlbumArea.Children.Clear();
            EditAlbumItemControl c = BookshelfController.Instance.SaveData;
            AlbumArea.Children.Add(c);
        }

        /// <summary>
        /// 一時保存エリア設定
        /// </summary>
        private void SetTempArea()
        {
            AlbumArea.Children.Clear();
            // This is the temporary-data counterpart of SetAlbumArea, and it places the
            // controller's TempData control into the same area.
            EditAlbumItemControl c = BookshelfController.Instance.TempData;
            AlbumArea.Children.Add(c);
        }

        /// <summary>
        /// サンプルエリア設定
        /// </summary>
        private void SetSampleArea()
        {
            AlbumArea.Children.Clear();
            // Both states fall back to this same SampleData control, which is why each Set...Area
            // method clears the area before adding.
            SampleItemControl c = BookshelfController.Instance.SampleData;
            AlbumArea.Children.Add(c);
        }

        /// <summary>
        /// キャプションエリア表示制御
        /// </summary>
        /// <param name="isLogin"></param>
        private void SetCaptionAreaVisibility(bool isLogin = true)
        {
            // The captions depend only on the controller's two data flags. For example, logging
            // out with temporary data shows the combined caption, while having neither kind of
            // data shows the left and right captions.
            if (BookshelfController.Instance.HasSaveData || BookshelfController.Instance.HasTempData)
            {
                AreaCaptionBoth.Visibility = Visibility.Visible;
                AreaCaptionLeft.Visibility = Visibility.Collapsed;
                AreaCaptionRight.Visibility = Visibility.Collapsed;
            }
            else
            {
                AreaCaptionBoth.Visibility = Visibility.Collapsed;
                AreaCaptionLeft.Visibility = Visibility.Visible;
                AreaCaptionRight.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// アルバム新規作成ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewAlbum_Click(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑫", "新規作成", null);
            // The event carries this control as the sender, and the ?. operator makes the call do
            // nothing when no handler is attached.
            NewAlbumClick?.Invoke(this, e);
        }
    }
}
