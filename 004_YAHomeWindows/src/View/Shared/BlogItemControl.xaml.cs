/*
 * A blog or sample tile that exposes an image, a header and a title as dependency properties, so
 * XAML can bind to them. When it is clicked, it sends a tap log whose value comes from Header and
 * then opens RedirectUrl. The constructor only changes the outer margin, and only for the large
 * layout. Header must hold integer text before a click, because the click handler parses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// BlogItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class BlogItemControl : UserControl
    {
        /// <summary>
        /// 依存プロパティ：BlogImage
        /// </summary>
        public static readonly DependencyProperty BlogImageProperty =
             DependencyProperty.Register(nameof(BlogImage), typeof(BitmapImage), typeof(BlogItemControl), new PropertyMetadata(null));

        /// <summary>
        /// 依存プロパティ：ヘッダー
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(nameof(Header), typeof(string), typeof(BlogItemControl), new PropertyMetadata("Header"));

        /// <summary>
        /// 依存プロパティ：タイトル
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(BlogItemControl), new PropertyMetadata("Title"));

        /// <summary>
        /// 依存プロパティ：BlogImage
        /// </summary>
        public BitmapImage BlogImage
        {
            get
            {
                // The registered default is null, so until an image is assigned the cast returns
                // null instead of throwing.
                return (BitmapImage)GetValue(BlogImageProperty);
            }
            set
            {
                SetValue(BlogImageProperty, value);
            }
        }

        /// <summary>
        /// 依存プロパティ：ヘッダー
        /// </summary>
        public string Header
        {
            get
            {
                // Header is more than display text, because BlogItem_Click also parses it as an
                // integer for the tap log.
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// 依存プロパティ：タイトル
        /// </summary>
        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// サンプル本の遷移先
        /// </summary>
        public string RedirectUrl { get; set; }
        public string ItemId { get; set; }
        /// <summary>
        /// This screen id is fixed, and it tags the tap log sent from BlogItem_Click.
        /// </summary>
        Log_ScreenId screenId = Log_ScreenId.Top;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="isLarge">大きなサイズか</param>
        public BlogItemControl(bool isLarge)
        {
            InitializeComponent();

            // For the small layout the control keeps the margin from its XAML, and only the large
            // layout replaces it here.
            if (isLarge)
            {
                Margin = new Thickness(25, 20, 25, 50);
            }
        }

        private void BlogItem_Click(object sender, RoutedEventArgs e)
        {
            // Example: a Header of "3" is logged as "2", a zero-based position. int.Parse throws
            // on text that is not an integer, so the log comes first and a parse failure stops the
            // navigation below.
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-1", "Sample", (int.Parse(Header) - 1).ToString());
            // RedirectUrl has no default and is set by whoever creates the tile, so it must be
            // assigned before the user can click.
            ProcessUtil.Navigate(RedirectUrl);
        }
    }
}
