/*
 * Collects folders dropped onto the drop area and keeps those that pass the access check, are not
 * already listed and hold at least one image the processor accepts. It shows them in the selected
 * folder area, with a count that turns the next button on or off. The selection list is restored
 * from the temp album on load, loses folders that no longer exist whenever the area is redrawn,
 * and shrinks through each item's remove button. On confirm, the list is filtered by the saved
 * search option and image files are gathered from every kept folder. Thumbnails are then made
 * behind a wait wall, and the metadata and folder list are saved to the temp album. The subfolder
 * check box handlers write the search option to user settings and redraw the area, so the shown
 * list follows the option.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// フォルダ指定画面
    /// </summary>
    public partial class FolderSelectPage : PageBase
    {
        #region フィールド

        /// <summary>
        /// Makes thumbnails on confirm, and during drops decides per file whether an image can be
        /// previewed; a new instance is made on each InitializePage.
        /// </summary>
        private ImageProcessor mProcessor;
        /// <summary>
        /// Starts empty in InitializePage, is replaced by the temp album's list in Page_Loaded, and
        /// is replaced again by its filtered form in AfterFunction.
        /// </summary>
        private List<string> mSelectedFolderPathList;

        #endregion

        #region プロパティ

        /// <summary>
        /// ページ遷移 戻り先指定
        /// </summary>
        public override PageType BackPageType
        {
            // BtnBack_Click moves here only when the cover selection was not skipped; otherwise it
            // goes to the product page.
            get { return PageType.CoverSelect; }
        }

        /// <summary>
        /// 自信のページタイプ
        /// </summary>
        public override PageType CurrentPageType
        {
            get { return PageType.FolderSelect; }
        }

        /// <summary>
        /// ページ遷移 遷移先指定
        /// </summary>
        public override PageType NextPageType
        {
            get { return PageType.Term; }
        }

        #endregion

        #region 初期化関連

        /// <summary>
        /// 【オーバーライド】コンストラクタ
        /// </summary>
        public FolderSelectPage()
        {
            // Must come before InitializePage, which calls DisableNextButton and so needs the
            // NextButton control created here.
            InitializeComponent();

            // 初期化
            InitializePage();

            // ログ項目：現在の画面記録
            screenId = Log_ScreenId.Folder;
        }

        /// <summary>
        /// 【オーバーライド】ページの初期化
        /// </summary>
        public override void InitializePage()
        {
            AppLog.Instance.Start();

            // 画像処理
            mProcessor = new ImageProcessor();

            // フォルダパスリスト
            mSelectedFolderPathList = new List<string>();

            // 次へボタン押下不可
            DisableNextButton();
        }

        #endregion

        #region オーバーライド メソッド

        /// <summary>
        /// 【オーバーライド】決定ボタン押下処理
        /// </summary>
        /// <returns></returns>
        public override bool AfterFunction(object sender)
        {
            // ログ：次へボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑪", "決定ボタン");

            // ユーザー設定から検索オプションを取得
            var option = UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption;

            // 親フォルダ選択時、子フォルダを除いたリストを返す。
            mSelectedFolderPathList = DirectoryUtil.FilteringFolderPath(option, mSelectedFolderPathList);

            // Goes on only when filtering left at least one path and the first one is not null;
            // any other result falls through to the final return false, with no message and no
            // page move.
            if (mSelectedFolderPathList != null && 0 < mSelectedFolderPathList.Count && mSelectedFolderPathList[0] != null)
            {
                // フォルダパスに指定したサブフォルダを含んだパスのリストを返す。
                List<string> folderList = new List<string>();
                foreach (var path in mSelectedFolderPathList)
                {
                    // Files from every kept folder go into one list; for example, folders holding
                    // 3 and 5 images give 8 paths for the thumbnail step.
                    folderList.AddRange(DirectoryUtil.GetImageFiles(path, option).ToList());
                }

                if (0 < folderList.Count)
                {
                    try
                    {
                        // ウェイトの開始
                        WaitWallController.Instance.ShowWaitWall();
                        // Lets the dispatcher handle pending work so the wait wall is drawn before
                        // the blocking wait below holds the UI thread.
                        DispatcherUtil.DoEvents();

                        // ConfigureAwait(false) keeps the task's continuation off the UI thread;
                        // this thread then blocks on the awaiter, which would otherwise wait for a
                        // UI thread that never frees up.
                        var task = mProcessor.CreateThumbnailImageAsyncForFolderSelectPage(folderList.ToArray()).ConfigureAwait(false);

                        // 処理待ち
                        var awaiter = task.GetAwaiter();

                        // GetResult blocks until the thumbnails are done and rethrows any failure
                        // of the task, which the catch below logs.
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = awaiter.GetResult();
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.SelectedFolderPathList = mSelectedFolderPathList;
                        // Metadata and folder list are saved together, so the next page and a
                        // later Page_Loaded see the same selection.
                        TempAlbumInfoAccessor.Instance.Save(); // 一時ファイルに保存

                        // 選択したフォルダのオプションのみ保存
                        UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption = option;
                    }
                    catch (Exception ex)
                    {
                        // A failure in thumbnail creation or saving ends here; the finally block
                        // still hides the wait wall, and false keeps the page in place.
                        AppLog.Instance.Error(ex);
                        return false;
                    }
                    finally
                    {
                        // ウェイトの停止
                        WaitWallController.Instance.HideWaitWall();
                    }
                    // Reached only when thumbnail creation and the save succeeded; a failure
                    // returns false above and the page stays put.
                    return true;
                }
                else
                {
                    // Reached when folders are listed but the search finds no image files, for
                    // example after the subfolder option is turned off for a folder whose images
                    // are only in subfolders.
                    var errMsg = Properties.Resources.ID003_00;
                    DialogController.Instance.ShowInfoDialog(errMsg, ButtonType.Close);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 【オーバーライド】戻るボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // ログ：戻るボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑤", "戻る");

            // フォトムービー制作を選択した場合
            if (UserSettingsAccessor.Instance.Settings.CoverSelectPage.IsSkipped)
            {
                // 商品選択から遷移して本画面に到達した場合は戻り先を商品選択画面とする
                PageController.Instance.MovePage(PageType.Product);
            }
            else
            {// 画面から遷移して本画面に到達した場合
                PageController.Instance.MovePage(BackPageType);
            }
        }

        #endregion

        #region 閉じる処理

        /// <summary>
        /// 次へボタン押下可
        /// </summary>
        private void EnableNextButton()
        {
            NextButton.Opacity = 1;
            NextButton.IsEnabled = true;
        }

        /// <summary>
        /// 次へボタン押下不可
        /// </summary>
        private void DisableNextButton()
        {
            // The near-transparent look marks the disabled state; UpdateFolderSelectCountArea
            // picks between this and EnableNextButton by the number of shown items.
            NextButton.Opacity = 0.1;
            NextButton.IsEnabled = false;
        }

        /// <summary>
        /// フォルダ選択領域にドロップイベント
        /// </summary>
        /// <param name="e"></param>
        private void DropArea_FolderDropEvent(FolderDropEventArgs e)
        {
            AppLog.Instance.Trace("フォルダ選択リストに追加する");
            List<string> pathList = e.FolderPathList;
            // A null list is only logged, and the shown area is left unchanged.
            if (pathList != null)
            {
                foreach (String path in pathList)
                {
                    // Paths that fail the access check are skipped without telling the user.
                    if (DirectoryUtil.CheckDirectoryAccess(path) && path != null)
                    {
                        // Uses the list's default string equality, so dropping the same folder
                        // twice keeps one entry, but a path differing only in letter case counts
                        // as new.
                        if (!mSelectedFolderPathList.Contains(path))
                        {
                            int resultCount = 0;
                            int resultCountSub = 0;

                            // メインフォルダの画像チェック
                            if (ImageValidityCheck(path))
                            {
                                // Folders with no previewable image are left out without a
                                // message.
                                mSelectedFolderPathList.Add(path);
                            }
                            AppLog.Instance.Trace(string.Format("MainCount:{0} SubCount:{1}", resultCount, resultCountSub));
                        }
                    }
                }

                // UIを更新
                UpdateSelectedFolderArea();
            }
            else
            {
                AppLog.Instance.Error("フォルダパス不正:null");
            }
        }

        /// <summary>
        /// 指定したフォルダ、サブフォルダから表示可能な画像が1枚以上あるか
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns>true 表示可能な画像あり</returns>
        private bool ImageValidityCheck(string folderPath)
        {
            // Reads the option stored in user settings, not the check box, so subfolders are
            // searched only when that option is AllDirectories.
            var option = UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption;
            var fileList = DirectoryUtil.GetImageFiles(folderPath, option).ToList();

            if (0 < fileList.Count)
            {
                // 1枚以上画像がある
                foreach (var item in fileList)
                {
                    // Returns at the first file the processor accepts; only when none pass is
                    // every file checked.
                    if (mProcessor.CheckImageItem(item))
                    {
                        // プレビューに表示できる画像があった
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 画像を選択しているフォルダを表示領域を更新
        /// </summary>
        private void UpdateSelectedFolderArea()
        {
            // ユーザー設定から検索オプションを取得
            var option = UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption;

            // 親フォルダ選択時、子フォルダを除いたリストを返す。
            var existFolderList = DirectoryUtil.FilteringFolderPath(option, mSelectedFolderPathList);

            // On null the panel, count and next button keep their previous state.
            if (existFolderList == null)
            {
                return;
            }

            // The panel is rebuilt from scratch on each call, so it always matches the filtered
            // list and the current option.
            SelectedFolderListArea.FolderItemList.Children.Clear();

            // Walks from the last entry to the first, so the most recently added folder goes into
            // the panel first.
            for (int i = existFolderList.Count - 1; 0 <= i; i--)
            {
                var path = existFolderList[i];
                if (!String.IsNullOrEmpty(path))
                {
                    if (Directory.Exists(path))
                    {
                        FolderItemControl ctlFolderItem = new FolderItemControl();
                        ctlFolderItem.InitializeControl(path, option, FolderItem_RemoveClick);
                        // A control reporting zero images is not shown and so adds nothing to the
                        // count, yet its path stays in mSelectedFolderPathList.
                        if (0 < int.Parse(ctlFolderItem.ImageCount.Text))
                        {
                            SelectedFolderListArea.FolderItemList.Children.Add(ctlFolderItem);
                        }
                    }
                    else
                    {
                        // A folder deleted or moved since it was chosen is dropped from the
                        // selection as well as from the display.
                        mSelectedFolderPathList.Remove(path);
                    }
                }
            }

            // フォルダ選択数エリアを更新
            UpdateFolderSelectCountArea();
        }

        /// <summary>
        /// フォルダ項目の削除ボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FolderItem_RemoveClick(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Trace("フォルダ選択リストから削除する");

            // ログ：フォルダパス削除ボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑩-1", "フォルダ削除ボタン");

            // Senders that are not a FolderItemControl are ignored.
            FolderItemControl folderItem = sender as FolderItemControl;

            if (folderItem != null)
            {
                // The path leaves the list and the dialog controller's data, and its control is
                // removed from the panel directly instead of redrawing the area.
                mSelectedFolderPathList.Remove(folderItem.FolderPath);
                DialogController.Instance.DeleteSpecifiedFolderData(folderItem.FolderPath);
                // フォルダ指定エリアの表示を更新
                SelectedFolderListArea.FolderItemList.Children.Remove(folderItem);

                // フォルダ選択数エリアを更新
                UpdateFolderSelectCountArea();
            }
        }

        /// <summary>
        /// 【イベント】画面表示処理のイベントリスナー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces the empty list made in InitializePage with the selection kept in the temp
            // album; the Count call below expects that list to be non-null.
            mSelectedFolderPathList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.SelectedFolderPathList;
            AppLog.Instance.Trace(string.Format("TempAlbumInfoAccessor フォルダ選択数:{0}", mSelectedFolderPathList.Count));

            // フォルダ選択領域を更新
            UpdateSelectedFolderArea();
        }

        /// <summary>
        /// 【イベント】画面表示終了処理のイベントリスナー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// フォルダ選択領域を更新
        /// </summary>
        private void UpdateFolderSelectCountArea()
        {
            // Counts shown items, not list entries, so hidden zero-image folders cannot enable the
            // next button.
            var folderCount = SelectedFolderListArea.FolderItemList.Children.Count;

            //選択数
            SelectingCount.Text = String.Format("{0}", folderCount);

            if (0 < folderCount)
            {
                EnableNextButton();
            }
            else
            {
                DisableNextButton();
            }
        }

        #endregion

        #region サブフォルダ オプション設定

        /// <summary>
        /// 現在のサブフォルダ検索オプションを返す
        /// サブフォルダを含む場合、AllDirectories を返す
        /// </summary>
        /// <returns></returns>
        private SearchOption GetSearchOption()
        {
            // IsChecked is a nullable bool; only an explicit false gives TopDirectoryOnly, so an
            // unset (null) state gives AllDirectories.
            if (UseSubFolder.IsChecked == false)
            {
                return SearchOption.TopDirectoryOnly;
            }

            return SearchOption.AllDirectories;
        }

        /// <summary>
        /// サブフォルダチェック ON
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UseSubFolder_Checked(object sender, RoutedEventArgs e)
        {
            // オプション設定を保存
            UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption = (UseSubFolder.IsChecked ?? true) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            // フォルダ選択領域を更新
            UpdateSelectedFolderArea();
        }

        /// <summary>
        /// サブフォルダチェック OFF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UseSubFolder_Unchecked(object sender, RoutedEventArgs e)
        {
            // ログ：サブフォルダチェック状態操作
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑫", "サブフォルダ指定");

            // オプション設定を保存
            UserSettingsAccessor.Instance.Settings.FolderSelectPage.SearchOption = (UseSubFolder.IsChecked ?? true) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            // フォルダ選択領域を更新
            UpdateSelectedFolderArea();
        }
        #endregion
    }
}
