/*
 * Display-only tile for one paper size option. It exposes a caption, a paper type, a size label, a
 * dimension and an image as string dependency properties that its XAML can bind to. It has no
 * events or logic, and the placeholder defaults remain visible until the creator assigns real
 * values.
 */
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// TemplateSizeItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SizeItemControl : UserControl
    {
        #region == Props ==
        /// <summary>
        /// Registering Caption as a dependency property lets XAML bindings and styles set it and
        /// refresh the display when it changes; its default is a placeholder label.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(SizeItemControl), new PropertyMetadata(@"キャプション"));

        public string Caption {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// 用紙タイプ
        /// </summary>
        public static readonly DependencyProperty PaperTypeProperty =
            DependencyProperty.Register("PaperType", typeof(string), typeof(SizeItemControl), new PropertyMetadata(@"用紙タイプ"));

        public string PaperType {
            get { return (string)GetValue(PaperTypeProperty); }
            set { SetValue(PaperTypeProperty, value); }
        }

        /// <summary>
        /// 用紙サイズ
        /// </summary>
        public static readonly DependencyProperty SizeStringProperty =
            DependencyProperty.Register("SizeString", typeof(string), typeof(SizeItemControl), new PropertyMetadata(@"サイズ"));

        public string SizeString {
            get { return (string)GetValue(SizeStringProperty); }
            set { SetValue(SizeStringProperty, value); }
        }

        /// <summary>
        /// 寸法
        /// </summary>
        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(string), typeof(SizeItemControl), new PropertyMetadata(@"寸法"));

        public string Dimension {
            get { return (string)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        /// <summary>
        /// 用紙サイズ画像
        /// </summary>
        public static readonly DependencyProperty SizeImageProperty =
            DependencyProperty.Register("SizeImage", typeof(string), typeof(SizeItemControl), new PropertyMetadata(""));

        /// <summary>
        /// Held as a string rather than a BitmapImage, so callers supply text instead of a loaded
        /// image; its default is an empty string.
        /// </summary>
        public string SizeImage {
            get { return (string)GetValue(SizeImageProperty); }
            set { SetValue(SizeImageProperty, value); }
        }
        #endregion

        #region == Constructors ==
        /// <summary>
        /// サイズ アイテムコントロール
        /// </summary>
        public SizeItemControl()
        {
            // The constructor takes no arguments, so all displayed values are assigned through the
            // properties after creation.
            InitializeComponent();
        }
        #endregion
    }
}
