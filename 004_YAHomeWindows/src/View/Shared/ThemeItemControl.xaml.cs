/*
 * Shows one theme entry: a thumbnail, a name and two captions, all held in dependency properties
 * so XAML can bind them. The theme name and captions show placeholder text until they are
 * assigned. `ThemeId` is a plain property that the control only stores. A click on the inner
 * button is re-raised as `Click`, with the control as sender, so a handler can read that ID.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for ThemeItemControl.xaml
    /// </summary>
    public partial class ThemeItemControl : UserControl
    {
        /// <summary>
        /// テーマID
        /// </summary>
        public string ThemeId { get; set; }

        /// <summary>
        /// テーマ名サムネイル表示用BitmapImageデータ
        /// </summary>
        public BitmapImage ThemeImage
        {
            get { return (BitmapImage)GetValue(ThemeImageProperty); }
            set { SetValue(ThemeImageProperty, value); }
        }

        /// <summary>
        /// The default is null, so no thumbnail is shown until an image is assigned.
        /// </summary>
        public static readonly DependencyProperty ThemeImageProperty =
            DependencyProperty.Register(nameof(ThemeImage), typeof(BitmapImage), typeof(ThemeItemControl),
            new PropertyMetadata(null));

        /// <summary>
        /// テーマ名
        /// </summary>
        public string ThemeName
        {
            get { return (string)GetValue(ThemeNameProperty); }
            set { SetValue(ThemeNameProperty, value); }
        }

        /// <summary>
        /// The default is a placeholder name, shown until the caller sets the real theme name.
        /// </summary>
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.Register(nameof(ThemeName), typeof(string), typeof(ThemeItemControl),
            new PropertyMetadata("テーマ名"));

        /// <summary>
        /// テーマファイル作成者
        /// </summary>
        public string Caption1
        {
            get { return (string)GetValue(Caption1Property); }
            set { SetValue(Caption1Property, value); }
        }

        /// <summary>
        /// Registered under `nameof(Caption1)`, which keeps the registration name in step with the
        /// property wrapper above.
        /// </summary>
        public static readonly DependencyProperty Caption1Property =
            DependencyProperty.Register(nameof(Caption1), typeof(string), typeof(ThemeItemControl),
            new PropertyMetadata("説明1"));

        /// <summary>
        /// テーマファイル作成日時
        /// </summary>
        public string Caption2
        {
            get { return (string)GetValue(Caption2Property); }
            set { SetValue(Caption2Property, value); }
        }

        /// <summary>
        /// Uses the same pattern as `Caption1`, with its own placeholder default.
        /// </summary>
        public static readonly DependencyProperty Caption2Property =
            DependencyProperty.Register(nameof(Caption2), typeof(string), typeof(ThemeItemControl),
            new PropertyMetadata("説明2"));

        /// <summary>
        /// クリックイベントハンドラー
        /// </summary>
        public event RoutedEventHandler Click;

        public ThemeItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ボタンクリック時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Sends `this` rather than the inner button, so subscribers get the theme item and its
            // `ThemeId`.
            Click?.Invoke(this, e);
        }
    }
}
