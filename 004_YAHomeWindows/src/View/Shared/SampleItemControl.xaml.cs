/*
 * A sample-work tile that shows an image, a header and a title as bindable values. Clicking it
 * opens RedirectUrl through ProcessUtil. Hovering the image fades it to 75% opacity, and full
 * opacity returns when the pointer leaves. RedirectUrl and ItemId are plain properties that
 * whoever builds the tile sets.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using YAHomeWindows.Utility;
using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for SampleItemControl.xaml
    /// </summary>
    public partial class SampleItemControl : UserControl
    {
        /// <summary>
        /// Defaults to null, so no image shows until one is set.
        /// </summary>
        public static readonly DependencyProperty SampleImageProperty = 
            DependencyProperty.Register(
            "SampleImage",
            typeof(BitmapImage),
            typeof(SampleItemControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register(
            "Header",
            typeof(string),
            typeof(SampleItemControl),
            new PropertyMetadata("Header"));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(SampleItemControl),
            new PropertyMetadata("Title"));

        /// <summary>
        /// Passed unchanged to ProcessUtil.Navigate when the tile is clicked.
        /// </summary>
        public string RedirectUrl { get; set; }

        public string ItemId { get; set; }

        public BitmapImage SampleImage
        {
            get { return (BitmapImage)GetValue(SampleImageProperty); }
            set { SetValue(SampleImageProperty, value); }
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public SampleItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// サンプル作品クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SampleItem_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the information row, this tile sends no tap log and raises no event. The
            // click only navigates.
            ProcessUtil.Navigate(RedirectUrl);
        }

        /// <summary>
        /// マウスオーバー時に薄く表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SampleImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // The type check lets the handler be attached to any element. Only an Image sender
            // changes opacity, and other senders are ignored.
            if (sender is Image)
            {
                (sender as Image).Opacity = 0.75;
            }
        }

        /// <summary>
        /// マウスが外れたときに濃く表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SampleImage_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores full opacity, undoing the 0.75 set in SampleImage_MouseEnter.
            if (sender is Image)
            {
                (sender as Image).Opacity = 1;
            }
        }
    }
}
