/*
 * Code-behind for a cover design list control that loads its XAML layout and keeps the cover
 * category id it was built with.
 */
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// CoverDesignListControl.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverDesignListControl : UserControl
    {
        public string CoverCategoryId { get; private set; }

        public CoverDesignListControl(string coverCategoryId)
        {
            InitializeComponent();

            this.CoverCategoryId = coverCategoryId;
        }
    }
}
