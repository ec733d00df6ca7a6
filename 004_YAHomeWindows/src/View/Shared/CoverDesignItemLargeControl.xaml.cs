/*
 * Large-screen cover design item: the constructor passes the category and design ids to the shared
 * base class, then loads the XAML layout.
 */
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// CoverDesignItemLargeControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverDesignItemLargeControl : CoverDesignItemBase
    {
        /// <summary>
        /// 大きい画面用の表紙デザイン
        /// </summary>
        public CoverDesignItemLargeControl(string coverCategoryId, string coverDesignId)
            : base(coverCategoryId, coverDesignId)
        {
            InitializeComponent();
        }
    }
}
