/*
 * A thin view over CoverDesignItemBase that passes its category and design ids to the base
 * constructor and then loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// CoverDesignItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverDesignItemControl : CoverDesignItemBase
    {
        public CoverDesignItemControl(string coverCategoryId, string coverDesignId)
            : base(coverCategoryId, coverDesignId)
        {
            InitializeComponent();
        }
    }
}
