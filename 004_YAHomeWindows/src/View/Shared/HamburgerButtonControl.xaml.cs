using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// HamburgerButtonControl.xaml の相互作用ロジック
    /// </summary>
    public partial class HamburgerButtonControl : UserControl
    {
        /// <summary>
        /// メニューボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler MenuClick;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public HamburgerButtonControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// バッジを表示します
        /// </summary>
        public void ShowBadge()
        {
            // Hidden rather than Collapsed, so the badge keeps its layout space and showing it
            // never moves the button.
            Badge.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// バッジを非表示にします
        /// </summary>
        public void HideBadge()
        {
            Badge.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// メニューボタンクリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            MenuClick?.Invoke(this, e);
        }
    }
}
