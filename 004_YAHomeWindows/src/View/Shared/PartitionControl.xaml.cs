/*
 * User control with no logic of its own; the constructor only loads the layout declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// 本棚の棚板
    /// </summary>
    public partial class PartitionControl : UserControl
    {
        public PartitionControl()
        {
            InitializeComponent();
        }
    }
}
