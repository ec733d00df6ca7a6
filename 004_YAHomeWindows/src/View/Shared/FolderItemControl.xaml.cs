/*
 * Builds a folder tile from a folder path. It collects the image files under the folder and keeps
 * those that pass `ImageProcessor.CheckImageItem` and `AIPBP_GetImageInfo`. When the album being
 * edited has both a start and an end date, it also drops photos dated outside that period. It
 * shows up to four of the kept files as thumbnails, along with the folder name and the count of
 * kept files. The optional remove handler picks between two modes: a removable tile whose remove
 * button appears on hover, or a selectable folder icon. Clicks are passed on through `RemoveClick`
 * or `SelectClick`, with the control itself as sender.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;
using ImageLibWrapper;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for FolderItemControl.xaml
    /// </summary>
    public partial class FolderItemControl : UserControl
    {
        /// <summary>
        /// フォルダパス
        /// </summary>
        public string FolderPath { get; private set; }

        /// <summary>
        /// 削除イベントハンドラー
        /// </summary>
        public event RoutedEventHandler RemoveClick;

        /// <summary>
        /// 選択イベントハンドラー
        /// </summary>
        public event RoutedEventHandler SelectClick;

        /// <summary>
        /// FolderItemControlのコンストラクタ
        /// </summary>
        public FolderItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// すべてのコントロールを初期化する。
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="removeEventHandler">削除イベントハンドラ</param>
        public void InitializeControl(string folderPath, SearchOption searchOption = SearchOption.AllDirectories, RoutedEventHandler removeEventHandler = null)
        {
            // Stored before any filtering, so subscribers to the click events can read the folder
            // this tile stands for.
            FolderPath = folderPath;

            // フォルダ配下にある写真ファイルを取得する。
            string[] imageFiles = DirectoryUtil.GetImageFiles(folderPath, searchOption);

            ImageProcessor imageProcessor = new ImageProcessor();

            // `Term` may be null, which leaves both dates null and turns the date filter off; the
            // filter needs both ends set.
            DateTime? startDate = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.Term?.StartDate;
            DateTime? endDate = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.Term?.EndDate;
            bool exiDateFilter = (startDate != null) && (endDate != null);

            // フォルダにある写真ファイル数を取得
            var imagePathList = new BlockingCollection<string>();
            // A file that fails either check is logged and skipped, so it counts toward neither
            // the shown total nor the thumbnails.
            foreach (string imagePath in imageFiles)
            {
                // 写真ファイルか確認する
                if (imageProcessor.CheckImageItem(imagePath))
                {
                    // 写真情報を取得
                    AIP_ImageInfo imgInfo = new AIP_ImageInfo();
                    if (SDKC_BPWrapper.AIPBP_GetImageInfo(imagePath, ref imgInfo) == (int)AIP_ErrorCode.AIP_NOERR)
                    {
                        // 期間指定がある場合
                        if (exiDateFilter)
                        {
                            // 写真の撮影日時、無ければファイルのタイムスタンプを候補日付に設定して、期間内であればリストに追加
                            DateTime formatDt;
                            // The candidate date is the EXIF original date when it exists and
                            // parses; otherwise it is the file's creation time.
                            if (imgInfo.hasExif && imgInfo.exif.dateTimeOriginal.isValid)
                            {
                                // Keeps the first ten characters (the length of "yyyy:MM:dd") and
                                // turns colons into slashes so `DateTime.TryParse` can read it;
                                // for example, "YYYY:MM:DD hh:mm:ss" becomes "YYYY/MM/DD".
                                if (!DateTime.TryParse(imgInfo.exif.dateTimeOriginal.value.Substring(0, "yyyy:MM:dd".Length).Replace(":", "/"), out formatDt))
                                {
                                    formatDt = File.GetCreationTime(imagePath);
                                }
                            }
                            else
                            {
                                formatDt = File.GetCreationTime(imagePath);
                            }

                            // 期間内チェック
                            if ((startDate <= formatDt) && (formatDt <= endDate))
                            {
                                imagePathList.Add(imagePath);
                            }
                            // 期間外
                            else
                            {
                                // An out-of-range photo is dropped unless both bounds equal
                                // `DateTime.MinValue`, the only case where it is still kept.
                                if ((startDate != DateTime.MinValue) || (endDate != DateTime.MinValue))
                                {
                                    continue;
                                }
                                else
                                {
                                    // 念のため。通常はここに来ることはない。
                                    imagePathList.Add(imagePath);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            imagePathList.Add(imagePath);
                        }
                    }
                    else
                    {
                        YALog.AppLog.Instance.Error($"◆◆◆AIPBP_GetImageInfoに失敗 imagePath: {imagePath}");
                    }
                }
                else
                {
                    YALog.AppLog.Instance.Error($"◆◆◆imageProcessor.CheckImageItemに失敗 imagePath: {imagePath}");
                }
            }

            const int imgCount = 4;
            // The thumbnail count is the smaller of the kept-file count and four: 7 kept files
            // give 4 thumbnails, 2 give 2.
            int max = imagePathList.Count >= imgCount ? imgCount : imagePathList.Count;

            // Each index `i` fetches the i-th kept path with `ElementAt`, so `Index` picks the
            // image slot and `Value` the file for it. Slots past `max` are left as they are.
            foreach (var imageInfo in Enumerable.Range(0, max).Select((v, i) => new { Value = imagePathList.ElementAt(i), Index = i }))
            {
                if (!string.IsNullOrEmpty(imageInfo.Value))
                {
                    // Looks up the image elements by the names `Img_0` to `Img_3` that the index
                    // produces.
                    var bitmap = this.FindName(string.Format("Img_{0}", imageInfo.Index)) as System.Windows.Controls.Image;
                    bitmap.Source = Utility.BitmapImageUtil.Create(imageInfo.Value, 32, true);
                    bitmap.Visibility = Visibility.Visible;
                }
            }

            // `DirectoryInfo.Name` is the last segment of the path, so a path ending in `\Trip`
            // shows "Trip".
            var directoryInfo = new DirectoryInfo(folderPath);
            this.FolderName.Text = directoryInfo.Name;

            this.CountUnit.Text = Properties.Resources.ID304_05;

            // A remove handler selects removable mode. Hover handlers are attached only in this
            // mode, and the icon is disabled so clicking it raises no `SelectClick`.
            if (removeEventHandler != null)
            {
                this.RemoveClick += removeEventHandler;

                this.FolderItem.MouseEnter += new MouseEventHandler(FolderItem_MouseEnter);
                this.FolderItem.MouseLeave += new MouseEventHandler(FolderItem_MouseLeave);

                this.FolderIcon.IsEnabled = false;
                this.ImageCount.Text = string.Format("{0}", imagePathList.Count());
            }
            else
            {
                // Selectable mode uses the application-wide `FolderStyle` and leaves the icon
                // clickable.
                this.FolderIcon.Style = Application.Current.Resources["FolderStyle"] as Style;
                this.FolderIcon.IsEnabled = true;

                this.ImageCount.Text = string.Format("{0}", imagePathList.Count());
            }

            // The collection is used only within this method, so it is disposed once its count has
            // been shown.
            imagePathList.Dispose();
            imagePathList = null;
        }

        /// <summary>
        /// 削除ボタンのクリック時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            // Passes `this` as sender, so the handler added in `InitializeControl` receives the
            // tile and can read its `FolderPath`.
            this.RemoveClick?.Invoke(this, e);
        }

        /// <summary>
        /// フォルダから写真追加コントロールにマウスが入った時の処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">マウス操作を表すイベント</param>
        private void FolderItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // Runs only in removable mode. It shows the remove button and dims the icon while the
            // pointer is over the tile.
            this.RemoveButton.Visibility = Visibility.Visible;
            this.FolderIcon.Opacity = 0.5;
        }

        /// <summary>
        /// フォルダから写真追加コントロールにマウスが出ていったときの処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">マウス操作を表すイベント</param>
        private void FolderItem_MouseLeave(object sender, MouseEventArgs e)
        {
            // Reverses the hover state: it hides the remove button again and restores full
            // opacity.
            this.RemoveButton.Visibility = Visibility.Collapsed;
            this.FolderIcon.Opacity = 1.0d;
        }

        /// <summary>
        /// 写真フォルダ追加のクリック時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void FolderIcon_Click(object sender, RoutedEventArgs e)
        {
            // Forwards the folder icon click as `SelectClick`, with this tile as sender.
            this.SelectClick?.Invoke(this, e);
        }
    }
}
