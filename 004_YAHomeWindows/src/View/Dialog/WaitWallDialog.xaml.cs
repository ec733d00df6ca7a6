/*
 * Code-behind for a user control that only loads its markup and has no state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// WaitWallDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WaitWallDialog : UserControl
    {

        public WaitWallDialog()
        {
            InitializeComponent();
        }
    }
}
