/*
 * Runs the automatic layout from this page: on load it subscribes to the layout controller's
 * error, progress and completion events and starts the run, narrowing the temp album's photos to
 * the marked ones when UseSelectedPhotoOnly is set. The photo list as it was before the run is
 * kept in mPhotoMetaDataOrg. Each way of leaving the run handled here (the back button, a declined
 * retry, the 10008 error) writes that list back with UseSelectedPhotoOnly cleared and saves. On
 * completion, if this page is still the current view, a yes/no dialog opens, and its answer comes
 * back through the dialog controller's event to open the preview or enable the next button.
 * Handlers are removed before being added again, and are removed whenever the run is stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// 画像処理入出力画面
    /// </summary>
    public partial class IOProcPage : PageBase
    {
        // 解析開始前のオリジナルを保持
        private List<PhotoMetaData> mPhotoMetaDataOrg;

        /// <summary>
        /// 戻り先指定
        /// </summary>
        public override PageType BackPageType
        {
            get { return PageType.Term; }
        }

        /// <summary>
        /// 自分のタイプを返す
        /// </summary>
        public override PageType CurrentPageType
        {
            get { return PageType.IOProc; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IOProcPage()
        {
            // ログ項目：現在の画面記録
            screenId = Log_ScreenId.IO;

            InitializeComponent();

            // 初期化
            InitializePage();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void InitializePage()
        {
            AppLog.Instance.Start();

            // 戻るボタンの文言変更「デザイン解析を中止」
            BackButtonCaption = Properties.Resources.ID208_09;

            UseConfirmDialog = true;
        }

        /// <summary>
        /// 【オーバーライド】戻るボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // ログ：戻るボタンクリック
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④", "解析中止");

            // 中止する前に渡した画像をもとに戻す。
            TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UseSelectedPhotoOnly = false;
            // Puts back the list captured in StartAutoLayout before any narrowing, and saves it,
            // so leaving the page restores every photo.
            TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
            TempAlbumInfoAccessor.Instance.Save();

            // Navigation is left to the base handler and runs only after the restore and save
            // above.
            base.BtnBack_Click(sender, e);
        }

        /// <summary>
        /// 【オーバーライド】ページリセット
        /// </summary>
        public override void ResetPage()
        {
            // Back is enabled and next disabled, so a fresh run starts with only the cancel path
            // open; the kept original list is cleared.
            EnableBackButton();
            DisableNextButtton();
            mPhotoMetaDataOrg = null;
            base.ResetPage();
        }

        /// <summary>
        /// 【オーバーライド】閉じる前にオートレイアウトを中止する
        /// </summary>
        /// <returns></returns>
        public override bool ShowConfirmDialog()
        {
            // Stops the run and unsubscribes before closing, then returns true in every case.
            StopAutoLayout();
            return true;
        }

        #region オートレイアウト起動 終了完了処理

        /// <summary>
        ///  各種イベントリスナー
        /// </summary>
        private void AddEventHandler()
        {
            // The controllers are shared singletons, so each extra add without a remove would
            // deliver every event to this page once more.
            AutoLayoutController.Instance.OnError += AutoLayoutController_OnError;
            AutoLayoutController.Instance.Uploaded += AutoLayoutController_Uploaded;
            AutoLayoutController.Instance.AllCompleted += AutoLayoutController_AllCompleted;
            DialogController.Instance.OnDialogResult += DialogController_OnDialogResult;
        }

        /// <summary>
        ///  各種イベントリスナー
        /// </summary>
        private void RemoveEventHandler()
        {
            // Removing a handler that is not attached has no effect, which is what lets
            // StartAutoLayout call this before adding.
            AutoLayoutController.Instance.OnError -= AutoLayoutController_OnError;
            AutoLayoutController.Instance.Uploaded -= AutoLayoutController_Uploaded;
            AutoLayoutController.Instance.AllCompleted -= AutoLayoutController_AllCompleted;
            DialogController.Instance.OnDialogResult -= DialogController_OnDialogResult;
        }

        /// <summary>
        /// KPMに画像ファイルを送信して、レイアウト作成開始
        /// </summary>
        private void StartAutoLayout()
        {
            // 画像配置バーをリセット
            ctlProgressBar.ResetProgress();

            // ★リスナー削除
            RemoveEventHandler();
            // ★リスナー追加
            AddEventHandler();

            // The list as it is before narrowing; each retry writes mPhotoMetaDataOrg back before
            // calling this method again, so every attempt starts from the full set.
            var pathlist = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;
            mPhotoMetaDataOrg = pathlist;

            // 写真選択しただけで、写真自動配置押下はしていない経由で本画面に到達した場合はor条件として保持しているPhotoSelectDataの画像を使用する
            if (TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UseSelectedPhotoOnly)
            {
                // 選択写真を初期Offにするとfire状態になっているので選択状態の画像だけを取得して保持しなおす。
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = pathlist.Where(x => x.Absolute == true).ToList();
                // Only marked photos are kept, for example 3 of 10, and saved at once, while
                // mPhotoMetaDataOrg still holds all 10 for any restore.
                TempAlbumInfoAccessor.Instance.Save();
            }

            // Started only after the handlers are attached, so events raised by the start reach
            // this page.
            AutoLayoutController.Instance.Start();
        }

        /// <summary>
        /// KPMの通信中断、レイアウト作成中止
        /// </summary>
        private void StopAutoLayout()
        {
            // ★リスナー削除
            RemoveEventHandler();
            // Handlers go first, so events raised while stopping no longer reach this page.
            AutoLayoutController.Instance.Stop();
        }

        /// <summary>
        /// オートレイアウト処理エラー通知
        /// </summary>
        /// <param name="funcResult"></param>
        private void AutoLayoutController_OnError(int funcResult)
        {
            // Only -9999, -1 and 10008 are handled; any other code is ignored and the run is left
            // as it is.
            switch (funcResult)
            {
                case -9999:
                    // * オートレイアウト中止
                    StopAutoLayout();

                    // エラー確認ダイアログを表示
                    var ErrorMsg = Properties.Resources.ID000_14;
                    // Shows the retry or cancel choice and receives the answer as a bool, after
                    // the run and its handlers have already been stopped.
                    var retry = DialogController.Instance.ShowConfirmDialog(ErrorMsg, ButtonType.RetryCancel);

                    if (retry)
                    {
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
                        // The original list is put back first, because StartAutoLayout reads the
                        // album's current list and may narrow it again.
                        StartAutoLayout();
                    }
                    else
                    {
                        // 中止する前に渡した画像をもとに戻す。
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UseSelectedPhotoOnly = false;
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
                        TempAlbumInfoAccessor.Instance.Save();
                        PageController.Instance.MovePage(PageType.Term);
                    }
                    break;
                case -1:
                    // * オートレイアウト中止
                    StopAutoLayout();

                    // エラー確認ダイアログを表示
                    var retryMsg = Properties.Resources.ID000_14;
                    var retryByUser = DialogController.Instance.ShowConfirmDialog(retryMsg, ButtonType.RetryCancel);

                    if (retryByUser)
                    {
                        // UIスレッドで再開する
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
                        // Dispatcher.Invoke runs the restart on the page's own thread and waits
                        // for it; if this handler is already on that thread, it runs at once.
                        Dispatcher.Invoke(new Action(() => StartAutoLayout()));
                    }
                    else
                    {
                        // 中止する前に渡した画像をもとに戻す。
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UseSelectedPhotoOnly = false;
                        TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
                        TempAlbumInfoAccessor.Instance.Save();
                        PageController.Instance.MovePage(PageType.Term);
                    }
                    break;
                // 写真使用料上限
                case 10008:
                    StopAutoLayout();
                    // 中止する前に渡した画像をもとに戻す。
                    TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UseSelectedPhotoOnly = false;
                    TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = mPhotoMetaDataOrg;
                    TempAlbumInfoAccessor.Instance.Save();

                    // メッセージを表示する
                    var photoMsg = Properties.Resources.ID006_01;
                    // Blocks until the info dialog closes, so the move to the term page waits for
                    // the user.
                    DialogController.Instance.ShowInfoDialogAsync(photoMsg, ButtonType.Close).ConfigureAwait(false).GetAwaiter().GetResult();

                    PageController.Instance.MovePage(PageType.Term);
                    break;
            }
        }

        /// <summary>
        /// オートレイアウト処理進捗通知
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="totalValue"></param>
        /// <param name="uploadTime"></param>
        /// <param name="parallelUploadNum"></param>
        private void AutoLayoutController_Uploaded(int currentValue, int totalValue, int? uploadTime, int parallelUploadNum)
        {
            // 画像配置バーを更新
            ctlProgressBar.UpdateProgress(currentValue, totalValue, uploadTime, parallelUploadNum);
        }

        /// <summary>
        /// オートレイアウト処理完了通知
        /// </summary>
        private void AutoLayoutController_AllCompleted()
        {
            AppLog.Instance.Start("**** IOProcPage::AllCompleted ****");
            ShowAutoLayoutCompleteDialogByNative();
        }

        /// <summary>
        /// 完了ダイアログの結果通知
        /// </summary>
        private void DialogController_OnDialogResult(bool dialogResult)
        {
            // はい
            if (dialogResult)
            {
                // ページ遷移
                PageController.Instance.ShowPreviewPage();
            }
            else
            {
                // 次へボタン押下可
                EnableNextButtton();
            }
        }

        #endregion

        #region イベントリスナー

        /// <summary>
        /// 画面表示処理のイベントリスナー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start("**** IOProcPage::Page_Loaded ****");

            // オートレイアウト処理の開始
            StartAutoLayout();
        }

        /// <summary>
        /// 画面表示終了処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start("**** IOProcPage::Page_Unloaded ****");
        }

        #endregion
        #region 各ボタンイベントリスナー

        /// <summary>
        ///  表紙編集ボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowCoverEditPage_Click(object sender, RoutedEventArgs e)
        {
            // ログ：表紙編集ボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑩", "表紙編集ボタン");

            // A false result means nothing has been laid out yet; the tutorial button uses the
            // same check.
            if (!TempAlbumInfoAccessor.Instance.CurrentEditAlbum.IsStartAlbum())
            {
                // 写真を配置していない場合は処理を実施しない
                var errMsg = Properties.Resources.ID000_03;
                DialogController.Instance.ShowInfoDialog(errMsg, ButtonType.Close);
                return;
            }

            PageController.Instance.ShowCoverEditPage();
        }

        /// <summary>
        /// チュートリアルボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowTutorialPage_Click(object sender, RoutedEventArgs e)
        {
            // ログ：チュートリアルボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑧", "チュートリアルボタン");

            if (!TempAlbumInfoAccessor.Instance.CurrentEditAlbum.IsStartAlbum())
            {
                // 写真を配置していない場合は処理を実施しない
                var errMsg = Properties.Resources.ID000_03;
                DialogController.Instance.ShowInfoDialog(errMsg, ButtonType.Close);
                return;
            }

            PageController.Instance.ShowTutorialPage();
        }

        /// <summary>
        /// プレビューページ押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowPreviewPage_Click(object sender, RoutedEventArgs e)
        {
            // ログ：プレビューへ進むボタン押下
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑫", "次へ進む");

            // No IsStartAlbum check here; the code on this page enables this button only when the
            // completion dialog is answered no.
            PageController.Instance.ShowPreviewPage();
        }

        #endregion

        #region オートレイアウト処理完了表示

        /// <summary>
        /// オートレイアウト処理完了ダイアログ表示
        /// ネイティブダイアログ利用
        /// </summary>
        private void ShowAutoLayoutCompleteDialogByNative()
        {
            // The dialog is skipped if the user has already moved to another view during the run,
            // for example to cover editing, so no answer event follows and back stays enabled.
            StartScreenType mode = PageController.Instance.GetCurrentViewMode();
            AppLog.Instance.Start($"CurrentViewMode:{mode}");
            // 表示中画面がオートレイアウト解析画面だった場合のみ表示する
            if (mode == StartScreenType.IOProc)
            {
                // Once the run has finished, back is disabled so the restore in BtnBack_Click is
                // no longer reachable from here.
                DisableBackButton();
                var msg = Properties.Resources.ID006_00;

                // Not awaited; the answer arrives through the OnDialogResult event attached in
                // AddEventHandler and is handled in DialogController_OnDialogResult.
                DialogController.Instance.ShowConfirmDialogAsync(msg, ButtonType.YesNo);
            }
        }

        /// <summary>
        /// 次へボタン押下可
        /// </summary>
        private void EnableNextButtton()
        {
            // Full opacity together with IsEnabled undoes the faded, disabled state set in
            // DisableNextButtton.
            btnShowPreviewPage.Opacity = 1;
            btnShowPreviewPage.IsEnabled = true;
        }

        /// <summary>
        /// 次へボタン押下不可
        /// </summary>
        private void DisableNextButtton()
        {
            // Called from ResetPage, so every new run starts with the preview button faded and
            // inactive until the dialog is answered no.
            btnShowPreviewPage.Opacity = 0.1;
            btnShowPreviewPage.IsEnabled = false;
        }

        #endregion
    }
}
