/*
 * Large variant of the cover-category item that passes the category id to CoverCategoryItemBase
 * before loading its own XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// CoverCategoryItemLargeControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverCategoryItemLargeControl : CoverCategoryItemBase
    {
        public CoverCategoryItemLargeControl(string coverCategoryId)
            : base(coverCategoryId)
        {
            this.InitializeComponent();
        }

    }
}
