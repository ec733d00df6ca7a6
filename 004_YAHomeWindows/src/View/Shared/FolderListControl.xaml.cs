/*
 * Code-behind for a folder list user control that only loads its XAML layout and adds no
 * properties, events or logic of its own.
 */
using System.Windows.Controls;
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// FolderListControl.xaml の相互作用ロジック
    /// </summary>
    public partial class FolderListControl : UserControl
    {
        #region == Constructors ==
        /// <summary>
        /// フォルダリストコントロール
        /// </summary>
        public FolderListControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
