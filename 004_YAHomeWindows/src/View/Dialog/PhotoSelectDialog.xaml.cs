/*
 * Photo selection dialog. It lays out the given photos as checkable thumbnails grouped by folder,
 * counts the selection against a maximum, and on confirm writes each check state back to the
 * metadata's Absolute flag. Thumbnail list controls are cached per folder path in mFolderList and
 * reused across InitializeDialog calls. mShownList is rebuilt on each call and pairs every visible
 * control with its metadata, and counting, confirming and zooming all read that list. ResetData
 * drops everything, while DeleteSpecifiedFolderData drops only the cache entries for one folder
 * tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// PhotoSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PhotoSelectDialog : DialogBase
    {
        /// <summary>選択枚数（画面表示用）</summary>
        public PhotoSelectDialogCount Count { get; } = new PhotoSelectDialogCount();

        /// <summary>フォルダ毎のサムネイル一覧（一度作ったサムネイルは開き直しても使い回す）</summary>
        private readonly Dictionary<string, ThumbnailListControl> mFolderList = new Dictionary<string, ThumbnailListControl>();

        /// <summary>表示中の写真とそのメタデータ</summary>
        private readonly List<KeyValuePair<ThumbnailItemControl, PhotoMetaData>> mShownList = new List<KeyValuePair<ThumbnailItemControl, PhotoMetaData>>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotoSelectDialog(ButtonType buttonType = ButtonType.CustomText)
            : base(buttonType)
        {
            InitializeComponent();
            UseCloseButton = true;
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 渡された写真をフォルダ毎に並べ、選択済み（Absolute）の写真にチェックを付ける
        /// </summary>
        public void InitializeDialog(List<PhotoMetaData> metaDataList)
        {
            // The panel and the shown list are cleared, but the cached folder controls are kept
            // for reuse.
            FolderArea.Children.Clear();
            mShownList.Clear();
            // GroupBy keeps the order in which each folder first appears, and the key is the
            // photo's directory path.
            foreach (var folder in metaDataList.GroupBy(m => Path.GetDirectoryName(m.OriginalFilePath)))
            {
                if (!mFolderList.TryGetValue(folder.Key, out var list))
                {
                    list = new ThumbnailListControl();
                    mFolderList.Add(folder.Key, list);
                }
                var items = list.ThumbnailView.Children.OfType<ThumbnailItemControl>().ToList();
                // 今回渡されていない写真は隠す
                items.ForEach(c => c.Visibility = Visibility.Collapsed);
                foreach (var meta in folder)
                {
                    // Matching by PhotoId reuses an existing thumbnail, whose check state is
                    // overwritten just below.
                    var item = items.FirstOrDefault(c => c.SelectedPhoto.PhotoId == meta.PhotoId);
                    if (item == null)
                    {
                        item = new ThumbnailItemControl(new ThumbnailItem
                        {
                            PhotoId = meta.PhotoId,
                            ThumbnailImagePath = meta.ThumbnailFilePath,
                            OriginalImagePath = meta.OriginalFilePath,
                        });
                        // Handlers are attached only when an item is created, so a reused item
                        // never gets duplicate handlers.
                        item.Click += ThumbnailItem_Click;
                        item.ZoomClick += ThumbnailItem_ZoomClick;
                        list.ThumbnailView.Children.Add(item);
                        // Only new items start loading their thumbnail; reused items keep the
                        // image they already have.
                        item.ThumbnailLoading();
                    }
                    item.Visibility = Visibility.Visible;
                    // Absolute is nullable; only true is shown as checked, and both null and false
                    // show as unchecked.
                    item.ThumbnailButton.IsChecked = meta.Absolute == true;
                    mShownList.Add(new KeyValuePair<ThumbnailItemControl, PhotoMetaData>(item, meta));
                }
                FolderArea.Children.Add(new System.Windows.Controls.TextBlock { Text = folder.Key, Margin = new Thickness(5) });
                FolderArea.Children.Add(list);
            }

            // The total counts every photo passed in, and the maximum comes from the album being
            // edited.
            Count.TotalImageCount = metaDataList.Count;
            Count.MaxImageCount = TempAlbumInfoAccessor.Instance.GetMaxFrameNum();
            UpdateCount();
        }

        /// <summary>
        /// データをリセットして初期表示に戻す
        /// </summary>
        public void ResetData()
        {
            mFolderList.Clear();
            mShownList.Clear();
            FolderArea.Children.Clear();
            // With the shown list empty, the selected count becomes 0; the total and maximum keep
            // their last values.
            UpdateCount();
        }

        /// <summary>
        /// 指定したフォルダ（とそのサブフォルダ）の写真だけを削除する
        /// </summary>
        public void DeleteSpecifiedFolderData(string folderPath)
        {
            // The trailing separator keeps sibling folders out: for C:\A it matches C:\A and
            // C:\A\B but not C:\AB. ToList copies the keys first because the dictionary cannot
            // change while it is being enumerated. The shown list and the panel are left as they
            // are.
            var sub = folderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            foreach (var key in mFolderList.Keys.Where(k => k == folderPath || k.StartsWith(sub)).ToList())
            {
                mFolderList.Remove(key);
            }
        }

        /// <summary>
        /// 決定：チェックした写真を選択済み（Absolute）にする
        /// </summary>
        public override void PositiveActionHandler()
        {
            // If the selection exceeds the border count and the user cancels the confirmation, the
            // dialog stays open and no metadata changes.
            var selected = mShownList.Count(m => m.Key.ThumbnailButton.IsChecked == true);
            // 臨界枚数を超えて選んだ時は、このまま進むかを確認する
            if (TempAlbumInfoAccessor.Instance.GetBorderFrameNum() < selected
                && !DialogController.Instance.ShowSelectPhotoBorderCountDialog(Properties.Resources.ID305_00, Properties.Resources.ID305_01, Properties.Resources.ID305_02, ButtonType.OKCancel))
            {
                return;
            }
            foreach (var shown in mShownList)
            {
                // Every shown photo is overwritten: checked becomes true, and unchecked becomes
                // null rather than false.
                shown.Value.Absolute = shown.Key.ThumbnailButton.IsChecked == true ? true : (bool?)null;
            }
            DialogResult = true;
            base.PositiveActionHandler();
        }

        /// <summary>
        /// おまかせ：選択を変えずに閉じる
        /// </summary>
        public override void NeutralActionHandler()
        {
            // Closes with a positive result but leaves every Absolute flag untouched.
            DialogResult = true;
            base.NeutralActionHandler();
        }

        /// <summary>
        /// 閉じる：選択を変えずに閉じる
        /// </summary>
        public override void NegativeActionHandler()
        {
            DialogResult = false;
            base.NegativeActionHandler();
        }

        /// <summary>
        /// 選択枚数を数え直す
        /// </summary>
        private void UpdateCount()
        {
            // Hidden cached items are not in mShownList, so they are never counted.
            Count.SelectedImageCount = mShownList.Count(m => m.Key.ThumbnailButton.IsChecked == true);
        }

        /// <summary>
        /// 写真のクリック：上限を超える選択は取り消す
        /// </summary>
        private void ThumbnailItem_Click(object sender, RoutedEventArgs e)
        {
            var item = (ThumbnailItemControl)sender;
            // The count is recomputed with this click's new check state. If it goes above the
            // maximum, the check is undone: with a maximum of 20, checking a 21st photo unchecks
            // it, leaves the count at 20 and shows a notice. Reaching exactly the maximum is
            // allowed.
            UpdateCount();
            if (item.ThumbnailButton.IsChecked == true && Count.MaxImageCount < Count.SelectedImageCount)
            {
                item.ThumbnailButton.IsChecked = false;
                UpdateCount();
                DialogController.Instance.ShowInfoDialog(Properties.Resources.ID005_00, ButtonType.Close);
            }
        }

        /// <summary>
        /// 写真の拡大表示
        /// </summary>
        private async void ThumbnailItem_ZoomClick(object sender, RoutedEventArgs e)
        {
            // [じぶんで]は写真範囲③、[おまかせ]は写真範囲②の画面として記録する
            var screenId = DialogButtonType == ButtonType.ManualSelect ? Log_ScreenId.Term3 : Log_ScreenId.Term2;
            // All shown items go to the preview, which may change their checks, so the count is
            // refreshed after it closes.
            var shownItems = mShownList.Select(m => m.Key).ToList();
            await DialogController.Instance.ShowPreviewThumbnailDialogAsync(shownItems, (ThumbnailItemControl)sender, Count.SelectedImageCount, Count.MaxImageCount, screenId);
            UpdateCount();
        }
    }
}
