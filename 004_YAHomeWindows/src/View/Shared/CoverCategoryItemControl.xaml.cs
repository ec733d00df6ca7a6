/*
 * Code-behind for a cover category item: it hands the category id to the CoverCategoryItemBase
 * constructor, then loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// CoverCategoryItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverCategoryItemControl : CoverCategoryItemBase
    {
        public CoverCategoryItemControl(string coverCategoryId) : base(coverCategoryId)
        {
            InitializeComponent();
        }
    }
}
