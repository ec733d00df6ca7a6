/*
 * Builds the bookshelf area's sample, saved and purchased tabs. It takes item lists from
 * BookshelfController, splits them into pages of TopDispNum items and hands each page to the
 * matching list page control. InitializeControl reads the page size and large mode from
 * WindowController once, and the host then calls LoginState or LogoutState to show or hide the
 * saved and purchased tabs. The purchased pages are rebuilt only when that tab is selected, and
 * every tab switch sends a tap log. The paging helpers are generic because the sample tab holds
 * BlogItemControl items while the other tabs hold AlbumItemControl items.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YAHomeWindows.ViewModel;
using YALog;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for BookshelfSubAreaControl.xaml
    /// </summary>
    public partial class BookshelfSubAreaControl : UserControl
    {
        /// <summary>
        /// Guard flag that makes InitializeControl's setup run once, although the method is public
        /// and the constructor also calls it.
        /// </summary>
        public bool Initialized { get; private set; }
        /// <summary>
        /// The page size used by BuildTabArea. It is read once from WindowController and never
        /// refreshed.
        /// </summary>
        public int TopDispNum { get; private set; }
        /// <summary>
        /// The screen id sent with every tab-switch tap log. It is fixed to Top.
        /// </summary>
        private Log_ScreenId screenId = Log_ScreenId.Top;

        public event RoutedEventHandler AlbumClick;

        public BookshelfSubAreaControl()
        {
            InitializeComponent();

            InitializeControl();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeControl()
        {
            // A second call does nothing, so later changes to WindowController's TopDispNum or
            // IsLarge are not picked up.
            if (!Initialized)
            {
                AppLog.Instance.Start("==== 初期化 ====");
                this.TopDispNum = WindowController.Instance.TopDispNum;
                if (WindowController.Instance.IsLarge)
                {
                    this.SampleDataListPage.SetLargeMode();
                    this.SaveDataListPage.SetLargeMode();
                    this.PurchaseDataListPage.SetLargeMode();
                }
                Initialized = true;
            }
        }

        /// <summary>
        /// ログイン状態
        /// </summary>
        public void LoginState()
        {
            // Exceptions are logged and swallowed, so a failure partway through can leave the tabs
            // half updated without the caller knowing.
            try
            {
                AppLog.Instance.Start("==== ログイン済 ====");
                SetSaveDataListTabArea();
                SetPurchaseDataListTabArea();
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 未ログイン状態
        /// </summary>
        public void LogoutState()
        {
            try
            {
                AppLog.Instance.Start("==== 未ログイン ====");
                // The sample tab is selected before the other two tabs are collapsed and disabled,
                // so the selection never rests on a hidden tab.
                this.SampleDataListTab.IsSelected = true;
                this.SetSampleVisibility();

                this.SaveDataListTab.Visibility = Visibility.Collapsed;
                this.SaveDataListTab.IsEnabled = false;

                this.PurchaseDataListTab.Visibility = Visibility.Collapsed;
                this.PurchaseDataListTab.IsEnabled = false;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
        }

        /// <summary>
        /// サンプル以外を表示
        /// </summary>
        private void SetSaveDataListTabArea()
        {
            AppLog.Instance.Start();
            SaveDataListPage.ClearPage();
            // The saved list is read from an existing property, while the purchased list is
            // created anew each time its tab is selected.
            ObservableCollection<AlbumItemControl> items = BookshelfController.Instance.SaveItemList;
            this.BuildTabArea(AlbumType.SaveData, items);
            //ビルド直後のcount、ここでチェックできず。
            if (BookshelfController.Instance.HasSaveItemList)
            {
                // With saved items the saved tab is enabled and selected. Otherwise it is disabled
                // and the sample tab is selected, so the view never opens on an empty, disabled
                // tab.
                AppLog.Instance.Trace("□□□□ 編集一覧タブ：有効");
                SaveDataListTab.IsEnabled = true;
                SaveDataListTab.IsSelected = true;
            }
            else
            {
                SaveDataListTab.IsEnabled = false;
                SampleDataListTab.IsSelected = true;
            }
            // The sample list is rebuilt here, after the saved list, because its starting position
            // depends on HasTempData and HasSaveData.
            this.SetSampleVisibility();
            SaveDataListTab.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 注文一覧タブ表示
        /// </summary>
        private void SetPurchaseDataListTabArea()
        {
            AppLog.Instance.Start();
            // Only the enabled state is set here. The purchased pages are not built until the tab
            // is selected, in UpdatePurchaseListTabArea.
            if (BookshelfController.Instance.HasPurchaseDataList)
            {
                AppLog.Instance.Trace("□□□□ 注文一覧タブ：有効");
                PurchaseDataListTab.IsEnabled = true;
            }
            else
            {
                PurchaseDataListTab.IsEnabled = false;
            }
            PurchaseDataListTab.Visibility = Visibility.Visible;
        }

        private void UpdatePurchaseListTabArea()
        {
            // Clearing first keeps repeated selections of the tab from stacking duplicate pages.
            PurchaseDataListPage.ClearPage();

            ObservableCollection<AlbumItemControl> items = BookshelfController.Instance.CreatePurchaseItemList();
            this.BuildTabArea(AlbumType.PurchaseData, items);
        }

        /// <summary>
        /// サンプル表示
        /// </summary>
        private void SetSampleVisibility()
        {
            //サンプル表示
            this.SampleDataListPage.ClearPage();

            // pos is the index of the first sample item shown. It is normally 1, which skips the
            // item at index 0, and becomes 0 when temp or saved data exists so that every sample
            // appears.
            int pos = 1;
            if (BookshelfController.Instance.HasTempData || BookshelfController.Instance.HasSaveData)
            {
                pos = 0;
            }
            ObservableCollection<BlogItemControl> items = BookshelfController.Instance.SampleItemList;
            this.BuildTabArea(AlbumType.SampleData, items, pos);
        }

        /// <summary>
        /// Splits itemList from index pos onward into pages of TopDispNum items and calls
        /// SetDataList once per page. For example, 8 items with pos 1 and TopDispNum 3 give the
        /// pages 1–3 and 4–6 inside the loop, then item 7 as a final page. An empty list, or a pos
        /// at or past Count, creates no page.
        /// </summary>
        private void BuildTabArea<T>(AlbumType albumType, ObservableCollection<T> itemList, int pos = 0)
        {
            int loopNo = 0;
            ObservableCollection<T> dataList = new ObservableCollection<T>();

            for (int i = pos; i < itemList.Count; i++)
            {
                var item = itemList[i];
                dataList.Add(item);

                loopNo++;
                // loopNo is at least 1 here, so a TopDispNum of 1 or less puts every item on its
                // own page.
                if (this.TopDispNum <= loopNo)
                {
                    loopNo = 0;
                    this.SetDataList(albumType, dataList);
                    dataList = new ObservableCollection<T>();
                }
            }

            // Adds the last partial page. The check avoids an empty trailing page when the count
            // divides evenly.
            if (dataList.Count != 0)
            {
               this.SetDataList(albumType, dataList);
            }

        }

        private void SetDataList<T>(AlbumType albumType, ObservableCollection<T> dataList)
        {
            AppLog.Instance.Start();
            // Any other AlbumType leaves this null, so no page is created and the data is not set.
            BookshelfPageItemControl sampleTabPage = null;

            //タブページのセットアップ
            switch (albumType)
            {
                case AlbumType.SampleData:
                    sampleTabPage = SampleDataListPage.CreatePage();
                    break;

                case AlbumType.SaveData:
                    sampleTabPage = SaveDataListPage.CreatePage();
                    break;

                case AlbumType.PurchaseData:
                    sampleTabPage = PurchaseDataListPage.CreatePage();
                    break;
            }
            //ページにデータをセット
            sampleTabPage?.SetDataList(dataList);
        }

        private void Album_Click(object sender, RoutedEventArgs e)
        {
            AlbumClick?.Invoke(this, e);
        }

        private void LoginMainTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The case labels must match the x:Name values of the tab items in the XAML. A name
            // that matches none of them, or a selection that is not a TabItem, falls to the
            // default branch and is logged as a sample tap.
            var tabname = (e.AddedItems[0] as TabItem)?.Name;
            switch (tabname)
            {
                case "SaveDataListTab":
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑮", "編集保存データ一覧", null);
                    break;
                case "PurchaseDataListTab":
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑯", "注文済みデータ一覧", null);
                    // The purchased pages are rebuilt from a newly created list on every selection
                    // of this tab.
                    this.UpdatePurchaseListTabArea();
                    break;
                case "SampleDataListTab":
                default:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑭", "Sample", null);
                    break;
            }
        }
    }
}
