/*
 * One entry of a menu that opens a web page. The constructor stores the label, target URL, content
 * type and log screen id. A click sends a tap log chosen by content type and opens the URL. For
 * the information entry it then clears and saves the unread badge flag and raises Click, so the
 * owner can update the badge.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    public partial class MenuItemControl : UserControl
    {
        /// <summary>メニューテキストプロパティー</summary>
        public static readonly DependencyProperty MenuTextProperty =
            DependencyProperty.Register("MenuText", typeof(string), typeof(MenuItemControl), new PropertyMetadata("MenuText"));

        /// <summary>メニュークリック時の遷移リンク先を接続</summary>
        public string RedirectUrl { get; set; }

        /// <summary>メニューテキスト</summary>
        public string MenuText
        {
            get { return (string)GetValue(MenuTextProperty); }
            set { SetValue(MenuTextProperty, value); }
        }

        /// <summary>メニュー押下時イベント</summary>
        public event RoutedEventHandler Click;

        /// <summary>画面を判別する情報</summary>
        private YAContentType mContentType;

        /// <summary>ログ出力 画面ID</summary>
        private Log_ScreenId screenId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="menuText">メニューテキスト</param>
        /// <param name="redirectUrl">遷移先URL</param>
        /// <param name="type">画面を判別する情報</param>
        /// <param name="screenId">ログ出力 画面ID</param>
        public MenuItemControl(string menuText, string redirectUrl, YAContentType type, Log_ScreenId screenId)
        {
            InitializeComponent();

            // テキスト、URLを設定
            MenuText = menuText;
            // RedirectUrl stays a public settable property, so a later assignment changes where a
            // click goes.
            RedirectUrl = redirectUrl;
            mContentType = type;
            // screenId is used only as the first argument of the tap log.
            this.screenId = screenId;
        }

        /// <summary>
        /// 未読ありバッジを表示する
        /// </summary>
        public void ShowBadge()
        {
            // Showing the badge does not touch the saved Badge.Visible flag; only a click on the
            // information entry clears it.
            Badge.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 未読ありバッジを非表示にする
        /// </summary>
        public void HideBadge()
        {
            // Hidden keeps the badge's layout space, so the layout around it does not change when
            // the badge toggles.
            Badge.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// メニュークリック時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // メニュークリック アクセスログ送信処理
            switch (mContentType)
            {
                // Each listed content type maps to a fixed item code and label in the tap log.
                case YAContentType.Information:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-2", "お知らせ");
                    break;
                case YAContentType.FAQ:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-3", "Q&A");
                    break;
                case YAContentType.UserPolicy:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-6", "利用規約");
                    break;
                case YAContentType.License:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-7", "ライセンス情報");
                    break;
                case YAContentType.About:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-8", "お問い合わせ");
                    break;
                // Any other content type sends no tap log but still opens its URL.
                default:
                    break;
            }

            // 遷移先画面を開く
            ProcessUtil.Navigate(RedirectUrl);

            // Webコンテンツを開いたのがお知らせ画面ならば
            if (mContentType == YAContentType.Information)
            {
                //「お知らせ」の項目の先頭に表示する丸いバッジを消去する。
                UserSettingsAccessor.Instance.Settings.Badge.Visible = false;
                // The flag is saved at once so the cleared badge persists. Click is raised only
                // for the information entry, after the save.
                UserSettingsAccessor.Instance.Save();

                // お知らせ項目のアイテム更新のデリゲートを呼び出し先に通知する
                Click?.Invoke(this, e);
            }
        }
    }
}
