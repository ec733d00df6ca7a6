/*
 * Shows one page's items by binding a caller's collection to DataListArea, and empties the list
 * either by detaching that collection or by clearing directly added items.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// BookshelfPageItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class BookshelfPageItemControl : UserControl
    {
        public BookshelfPageItemControl()
        {
            this.InitializeComponent();
        }

        public void SetDataList<T>(ObservableCollection<T> dataList)
        {
            this.DataListArea.ItemsSource = dataList;
        }

        /// <summary>
        /// 表示リストをクリア
        /// </summary>
        public void ClearDataList()
        {
            // WPF does not allow Items.Clear while ItemsSource is set, so a bound list is detached
            // instead.
            if (this.DataListArea.ItemsSource != null)
            {
                this.DataListArea.ItemsSource = null;
                return;
            }
            this.DataListArea.Items.Clear();
        }

    }
}
