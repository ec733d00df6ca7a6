/*
 * Displays a single page count through a bindable PageNumber string. The placeholder "ページ数" shows
 * until a value is set or bound.
 */
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for PageNumItemControl.xaml
    /// </summary>
    public partial class PageNumItemControl : UserControl
    {
        /// <summary>
        /// The value is stored as a string, so callers format the number themselves.
        /// </summary>
        public static readonly DependencyProperty PageNumberProperty = 
            DependencyProperty.Register(
            "PageNumber",
            typeof(string),
            typeof(PageNumItemControl),
            new PropertyMetadata("ページ数"));

        public string PageNumber
        {
            get { return (string)GetValue(PageNumberProperty); }
            set { SetValue(PageNumberProperty, value); }
        }

        public PageNumItemControl()
        {
            InitializeComponent();
        }
    }
}
