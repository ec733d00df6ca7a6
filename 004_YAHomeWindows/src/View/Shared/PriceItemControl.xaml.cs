/*
 * A clickable price tile that shows an icon, a price and a maximum frame count as bindable values,
 * with the ProductInfo it represents kept alongside. A click on its button is re-raised as the
 * control's own Click event with this control as the sender. A handler can therefore read Product
 * from the sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using YAHomeWindows.Model;
using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for PriceItemControl.xaml
    /// </summary>
    public partial class PriceItemControl : UserControl
    {
        /// <summary>
        /// The icon defaults to null, so no image appears until one is set.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(
            "Icon",
            typeof(BitmapImage),
            typeof(PriceItemControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Price and MaxFrame are strings, so formatting is up to the caller.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
            DependencyProperty.Register(
            "Price",
            typeof(string),
            typeof(PriceItemControl),
            new PropertyMetadata("価格"));

        public static readonly DependencyProperty MaxFrameProperty =
            DependencyProperty.Register(
            "MaxFrame",
            typeof(string),
            typeof(PriceItemControl),
            new PropertyMetadata("最大枚数"));

        public event RoutedEventHandler Click;

        public BitmapImage Icon
        {
            get { return (BitmapImage)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        ////最大枚数
        public string MaxFrame
        {
            get { return (string)GetValue(MaxFrameProperty); }
            set { SetValue(MaxFrameProperty, value); }
        }

        /// <summary>
        /// A plain property rather than a dependency property, so it cannot be a binding target and
        /// raises no change notification.
        /// </summary>
        public ProductInfo Product { get; set; }

        public PriceItemControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber a click does nothing.
            if (Click != null)
            {
                Click(this, e);
            }
        }
    }
}
