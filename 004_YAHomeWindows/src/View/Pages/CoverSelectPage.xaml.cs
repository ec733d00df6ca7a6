/*
 * Builds the cover-selection page from the initial-info category list and the remote icon config.
 * It creates a category strip and one design panel per category, using large or normal control
 * variants depending on the window mode. Category clicks and the All button both work through the
 * category list's selection. The selection-changed handler then swaps which design panels are
 * shown. Design clicks are wired to BtnNext_Click, and AfterFunction writes the chosen category
 * and design IDs into the album being edited and saves it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YAHomeWindows.Model;
using YALog;
using YAHomeWindows.Accessor;
using System.IO;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// CoverSelectPage.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverSelectPage : PageBase
    {
        #region Public Property
        /// <summary>
        /// Navigation targets: going back returns to the product page, and going forward leads to
        /// folder selection.
        /// </summary>
        public override PageType BackPageType
        {
            get { return PageType.Product; }
        }

        public override PageType CurrentPageType
        {
            get { return PageType.CoverSelect; }
        }

        public override PageType NextPageType
        {
            get { return PageType.FolderSelect; }
        }
        
        /// <summary>
        /// Category buttons for the left strip, filled once by SetCoverCategoryArea and never
        /// cleared afterwards.
        /// </summary>
        public ObservableCollection<CoverCategoryItemBase> CoverCategoryList { get; private set; } = new ObservableCollection<CoverCategoryItemBase>();

        /// <summary>
        /// Holds one design panel per category, in category order, including categories whose
        /// designs were all skipped. ChangeCoverCategory looks panels up here by category ID.
        /// </summary>
        public ObservableCollection<CoverDesignListControl> CoverDesignList { get; private set; } = new ObservableCollection<CoverDesignListControl>();

        #endregion


        #region Initialize & InitializePage & ResetPage & AfterFunction

        public CoverSelectPage()
        {
            this.InitializeComponent();

            // Builds both areas once per page instance, because these collections are only
            // appended to. screenId is assigned after this call, so nothing inside InitializePage
            // can rely on it.
            this.InitializePage();
            this.screenId = Log_ScreenId.CoverDesign;
        }

        /// <summary>
        /// ページ初期化（ページ遷移に依存しない処理）
        /// </summary>
        public override void InitializePage()
        {
            try
            {
                AppLog.Instance.Start();
                // Both sources are cast to List, so a different collection type throws. The catch
                // below logs it, and the page is left partly or wholly unbuilt.
                var iInfoList = (List<CoverDesignCategoryItem>)InitialInfoDataAccessor.Instance.InitialInfo.CoverDesignCategoryList;
                var iconInfoList = (List<RemoteConfig.IconInfoOfCoverSelectPageData>)RemoteConfigAccessor.Instance.IconInfoOfCoverSelectPage.Data;
                var isLarge = WindowController.Instance.IsLarge;
                // カテゴリ選択エリアを作成する
                this.SetCoverCategoryArea(iInfoList, iconInfoList, isLarge);
                // デザイン選択エリアを作成する
                this.SetCoverDesignArea(iInfoList, iconInfoList, isLarge);

                //モード設定
                if (isLarge)
                {
                    // Large mode widens the left pane and the design area to fit the large control
                    // variants created above.
                    this.LeftPane.Width = new GridLength(270);
                    this.SelectedCoverCategory.Width = 960;
                }
                // Starts in the "all designs" view, which also checks the All button.
                this.ChangeCoverCategory();
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// ページ初期化（ページ遷移に依存する処理）
        /// </summary>
        public override void ResetPage()
        {
            try
            {
                // Only the view is reset on re-entry: all panels are shown again and the scroll
                // position returns to the top. The built controls are reused.
                this.ChangeCoverCategory();
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// Accepts only a design item as sender. It stores its category and design IDs on the
        /// current edit album and saves it. It returns true only if that sender type matched and
        /// nothing threw, otherwise false.
        /// </summary>
        public override bool AfterFunction(object sender)
        {
            bool ret = false;
            
            try
            {
                var cdi = sender as CoverDesignItemBase;
                if (null != cdi)
                {
                    // Composite ID for the tap log, for example category "C1" and design "D5" give
                    // "C1_D5".
                    var designId = $"{cdi.CoverCategoryId}_{cdi.CoverDesignId}";
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑧", "表紙サムネイル表示", designId);

                    //アルバム編集データの作成
                    TempAlbumInfoAccessor.Instance.CurrentEditAlbum.DesignCategoryId = cdi.CoverCategoryId;
                    TempAlbumInfoAccessor.Instance.CurrentEditAlbum.DesignId = cdi.CoverDesignId;

                    //アルバム編集データの保存
                    TempAlbumInfoAccessor.Instance.Save();

                    ret = true;
                }
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }

            return ret;
        }
        #endregion

        #region Private Function
        private void SetCoverCategoryArea(List<CoverDesignCategoryItem> categoryInfoList, List<RemoteConfig.IconInfoOfCoverSelectPageData> iconInfoList, bool isLarge)
        {
            // Each category's thumbnail is its first design's image only. If that list is empty
            // the category gets no button, and if that file is missing it gets no button either;
            // later designs are not tried.
            foreach (var categoryInfo in categoryInfoList)
            {
                var designInfo = categoryInfo.DesignIdList.FirstOrDefault();
                if (null != designInfo)
                {
                    if (File.Exists(designInfo.FilePath))
                    {
                        CoverCategoryItemBase category = null;
                        if(isLarge)
                        {
                            category = new CoverCategoryItemLargeControl(categoryInfo.DesignCategoryId);
                        }
                        else
                        {
                            category = new CoverCategoryItemControl(categoryInfo.DesignCategoryId);
                        }
                        category.CoverCategoryName = categoryInfo.DesignCategoryName;
                        category.CoverImage = BitmapImageUtil.Create(designInfo.FilePath);
                        // Icons are matched by category ID, and the first match wins. Categories
                        // without an entry simply get no icon.
                        var iconInfo = iconInfoList.FirstOrDefault(m => m.CategoryId == categoryInfo.DesignCategoryId);
                        if (null != iconInfo)
                        {
                            AppLog.Instance.Trace("□□□□DesignCategoryId:" + categoryInfo.DesignCategoryId + " URL:" + iconInfo.IconUrl);
                            category.Icon = BitmapImageUtil.Create(iconInfo.IconUrl);
                        }
                        // Clicking a category only changes the list's selection; the actual panel
                        // swap happens in CoverCategoryListArea_SelectionChanged.
                        category.Click += this.CoverCategoryItem_Click;
                        CoverCategoryList.Add(category);
                    }
                    else
                    {
                        AppLog.Instance.Trace("画像ファイルが存在しません。=[" + designInfo.FilePath + "]");
                    }
                }
            }
        }

        private void SetCoverDesignArea(List<CoverDesignCategoryItem> categoryInfoList, List<RemoteConfig.IconInfoOfCoverSelectPageData> iconInfoList, bool isLarge)
        {
            foreach (var categoryInfo in categoryInfoList)
            {
                var designList = new CoverDesignListControl(categoryInfo.DesignCategoryId);
                // The null-conditional below lets categories with no icon config still show their
                // designs, just without icons.
                var iconInfo = iconInfoList.FirstOrDefault(m => m.CategoryId == categoryInfo.DesignCategoryId);
                foreach (var designInfo in categoryInfo.DesignIdList)
                {
                    // Designs whose image file is missing are skipped with a trace, so a panel can
                    // end up with fewer items than DesignIdList, or none.
                    if (File.Exists(designInfo.FilePath))
                    {
                        CoverDesignItemBase design = null;
                        if(isLarge)
                        {
                            design = new CoverDesignItemLargeControl(categoryInfo.DesignCategoryId, designInfo.DesignId);
                        }
                        else
                        {
                            design = new CoverDesignItemControl(categoryInfo.DesignCategoryId, designInfo.DesignId);
                        }
                        design.CoverImage = BitmapImageUtil.Create(designInfo.FilePath);
                        var iconCoverListData = iconInfo?.IconCoverList.FirstOrDefault(m => m.DesignId == designInfo.DesignId);
                        if (iconCoverListData != null)
                        {
                            AppLog.Instance.Trace("■■■■DesignId" + designInfo.DesignId + " URL:" + iconCoverListData.IconUrl);
                            design.Icon = BitmapImageUtil.Create(iconCoverListData.IconUrl);
                        }

                        design.Click += this.BtnNext_Click;
                        designList.CoverDesignList.Children.Add(design);
                    }
                    else
                    {
                        AppLog.Instance.Trace("画像ファイルが存在しません。=[" + designInfo.FilePath + "]");
                    }
                }
                // The panel is added even when empty, so every category ID has a panel to look up.
                CoverDesignList.Add(designList);
            }
        }

        private void ChangeCoverCategory(string coverCategoryId = null)
        {
            AppLog.Instance.Trace("ChangeCoverCategory:" + coverCategoryId);
            // Panels are cleared before being re-added, because a WPF element can belong to only
            // one parent panel at a time.
            this.SelectedCoverCategory.Children.Clear();

            this.CoverDesignAreaScroll.ScrollToVerticalOffset(0);

            // Null or empty means "all categories": every panel is shown in order, and the
            // category list scrolls back to its first entry.
            if (string.IsNullOrEmpty(coverCategoryId))
            {
                foreach (var coverCategory in this.CoverDesignList)
                {
                    this.SelectedCoverCategory.Children.Add(coverCategory);
                }
                this.AllButton.IsChecked = true;
                this.CoverCategoryListArea.ScrollIntoView(this.CoverCategoryListArea.Items[0]);
            }
            else
            {
                // Only the panel whose ID matches is shown. Because the All button is unchecked
                // here, selecting All again raises its Checked event.
                var coverCategory = this.CoverDesignList.FirstOrDefault(m => m.CoverCategoryId == coverCategoryId);
                this.SelectedCoverCategory.Children.Add(coverCategory);
                this.AllButton.IsChecked = false;
            }
        }

        #endregion

        #region イベントハンドラ

        private void CoverCategoryItem_Click(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Trace("CategoryItem_Click!!!!");
            var coverItem = sender as CoverCategoryItemBase;
            if (null != coverItem)
            {
                this.CoverCategoryListArea.SelectedItem = coverItem;
            }
        }

        private void CoverCategoryListArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppLog.Instance.Trace("CoverCategoryListArea_SelectionChanged!!!!");
            // An empty AddedItems list means the selection was cleared, for example by SelectAll.
            // That case falls through to the "all designs" view.
            if (0 < e.AddedItems.Count)
            {
                var selectedBox = e.AddedItems[0] as CoverCategoryItemBase;
                if (null != selectedBox)
                {
                    this.ChangeCoverCategory(selectedBox.CoverCategoryId);
                    AppLog.Instance.Trace("select: " + selectedBox.CoverCategoryId);

                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑦", "表紙カテゴリ選択", selectedBox.CoverCategoryName);
                    return;
                }
            }
            this.ChangeCoverCategory();
            AppLog.Instance.Trace("select: all");

            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑦", "表紙カテゴリ選択", "全てのデザイン");
        }

        private void AllButton_Checked(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Trace("AllButton_Checked!!!!");
            // Clears the category selection, so the selection-changed handler shows all panels and
            // logs the "all designs" tap.
            this.SelectAll();
        }

        private void SelectAll()
        {
            this.CoverCategoryListArea.SelectedItem = null;
            return;
        }
        #endregion
        
    }
}
