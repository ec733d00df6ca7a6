/*
 * Code-behind for a control whose layout and content come entirely from its XAML. It only loads
 * that markup.
 */
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for InfomationListControl.xaml
    /// </summary>
    public partial class InfomationListControl : UserControl
    {
        public InfomationListControl()
        {
            InitializeComponent();
        }
    }
}
