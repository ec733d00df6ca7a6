using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for ThemeListControl.xaml
    /// </summary>
    public partial class ThemeListControl : UserControl
    {
        /// <summary>
        /// クリックイベントハンドラー
        /// </summary>
        public event RoutedEventHandler Click;

        public ThemeListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// テーマリスト表示時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Re-raises with the list control as sender. Nothing in the shown XAML wires this
            // handler.
            Click?.Invoke(this, e);
        }
    }
}
