/*
 * Tile for a new cover design that exposes a cover image and an icon as dependency properties, so
 * XAML can bind to both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// NewCoverDesignItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class NewCoverDesignItemControl : UserControl
    {
        /// <summary>
        /// Registered as "CoverImage" with a null default; the CLR wrapper below only forwards to
        /// GetValue and SetValue, which bindings call directly.
        /// </summary>
        public static readonly DependencyProperty CoverImageProperty = DependencyProperty.Register("CoverImage", typeof(BitmapImage), typeof(NewCoverDesignItemControl), new PropertyMetadata(null));

        public BitmapImage CoverImage
        {
            get { return (BitmapImage)GetValue(CoverImageProperty); }
            set { SetValue(CoverImageProperty, value); }
        }

        /// <summary>
        /// Same pattern for the icon, which is also null until set.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(BitmapImage), typeof(NewCoverDesignItemControl), new PropertyMetadata(null));

        public BitmapImage Icon
        {
            get { return (BitmapImage)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public NewCoverDesignItemControl()
        {
            this.InitializeComponent();
        }
    }
}
