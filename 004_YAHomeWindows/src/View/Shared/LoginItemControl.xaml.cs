/*
 * A login widget in the header. It switches between a logged-out area and a logged-in area, and in
 * the logged-in area it shows the user name from LoginHelper when one is available. The login and
 * cart buttons forward their clicks as LoginClick and CartClick, with this control as the sender.
 * The control starts in the logout state because the constructor calls InitializeControl.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Helper;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// LoginItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginItemControl : UserControl
    {
        /// <summary>
        /// 依存プロパティ：ユーザー名
        /// </summary>
        public static readonly DependencyProperty UserNameProperty =
             DependencyProperty.Register(nameof(UserName), typeof(string), typeof(LoginItemControl), new PropertyMetadata("ユーザー名"));

        /// <summary>
        /// 依存プロパティ：ユーザー名
        /// </summary>
        public string UserName
        {
            get
            {
                return (string)GetValue(UserNameProperty);
            }
            set
            {
                SetValue(UserNameProperty, value);
            }
        }

        /// <summary>
        /// ログインボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler LoginClick;

        /// <summary>
        /// 買い物かごボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler CartClick;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public LoginItemControl()
        {
            InitializeComponent();

            InitializeControl();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeControl()
        {
            // Starting logged out also replaces the registered placeholder name with an empty
            // string.
            LogoutState();
        }

        /// <summary>
        /// ログイン状態にする
        /// </summary>
        public void LoginState()
        {
            LoginStateArea.Visibility = Visibility.Visible;
            LogoutStateArea.Visibility = Visibility.Collapsed;

            string userName = LoginHelper.GetUserName();
            // When LoginHelper returns null or empty, UserName and UserNameArea are both left as
            // they were.
            if (!string.IsNullOrEmpty(userName))
            {
                UserName = userName;
                UserNameArea.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// ログアウト状態にする
        /// </summary>
        public void LogoutState()
        {
            LoginStateArea.Visibility = Visibility.Collapsed;
            LogoutStateArea.Visibility = Visibility.Visible;

            // Clearing the name here means a later LoginState that finds no user name leaves it
            // empty.
            UserName = string.Empty;
        }

        /// <summary>
        /// ログインボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // The control itself is passed as the sender, not the inner button, so handlers can
            // tell which instance raised the event.
            LoginClick?.Invoke(this, e);
        }

        /// <summary>
        /// 買い物かごボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CartButton_Click(object sender, RoutedEventArgs e)
        {
            // The cart button forwards the same way and has no tap log of its own.
            CartClick?.Invoke(this, e);
        }
    }
}
