using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for ThumbnailListControl.xaml
    /// </summary>
    public partial class ThumbnailListControl : UserControl
    {

        public ThumbnailListControl()
        {
            // The WrapPanel named ThumbnailView is filled by callers.
            InitializeComponent();
        }
    }
}
