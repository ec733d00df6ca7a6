/*
 * Shows, updates and hides the application's dialogs. Each dialog is an element declared in the
 * parent window and found by name with FindName, so every call reuses the same instance. The
 * singleton needs Initialize first; when it gets no Window, most show methods do nothing and
 * return their default. Synchronous methods use Dispatcher.Invoke, which blocks the caller until
 * the UI thread has run the delegate and set the result captured in the closure. The asynchronous
 * ones queue work with BeginInvoke and report through OnDialogResult or a returned task.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.View.Dialog;
using YAHomeWindows.View.Shared;
using YAHomeWindows.ViewModel;
using YALog;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// ダイアログ操作
    /// </summary>
    public class DialogController
    {
        // コールバック (ダイアログ結果)
        public delegate void DialogResultHandler(bool dialogResult);

        /// <summary>ダイアログ結果通知</summary>
        public event DialogResultHandler OnDialogResult;

        /// <summary>親ウィンドウ</summary>
        private Window mParentWindow;
        /// <summary>インスタンス</summary>
        private static readonly DialogController mInstance = new DialogController();
        /// <summary>インスタンス</summary>
        public static DialogController Instance
        {
            // The one instance is built by the static initializer, so the parent window stored by
            // Initialize is shared by every caller in the application.
            get { return mInstance; }
        }
        /// <summary>初期化したかどうか</summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DialogController() { }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="parentWindow">親ウィンドウ</param>
        public void Initialize(DependencyObject parentWindow)
        {
            // The `as` cast leaves mParentWindow null when the object passed is not a Window.
            // Initialized is set to true anyway, so it only records that Initialize ran, not that
            // dialogs can be shown.
            mParentWindow = parentWindow as Window;
            Initialized = true;
        }

        #region 各ダイアログ
        /// <summary>
        /// 表示設定ダイアログ表示
        /// </summary>
        /// <returns></returns>
        public bool ShowRenderingSettingDialog()
        {
            bool result = false;

            // Without a parent window there is neither a dispatcher nor a dialog to look up, so
            // false is returned at once.
            if (mParentWindow == null)
            {
                return result;
            }

            // Invoke does not return until InitializeDialog and ShowModalDialog have both run on
            // the UI thread.
            mParentWindow.Dispatcher.Invoke(new Action(() =>
            {
                RenderingSettingDialog dialog = mParentWindow.FindName("RenderingSettingDialog") as RenderingSettingDialog;
                dialog.InitializeDialog();
                dialog.ShowModalDialog();
            }));

            return result;
        }

        /// <summary>
        /// ログインダイアログ表示
        /// </summary>
        /// <param name="needSave"></param>
        /// <returns></returns>
        public bool ShowLoginDialog(bool needSave = true)
        {
            bool result = false;

            // needSave goes to InitializeDialog before the dialog is shown. The bool from
            // ShowModalDialog becomes the return value, and false is returned when there is no
            // parent window.
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                LoginDialog dialog = mParentWindow.FindName("LoginDialog") as LoginDialog;
                dialog.InitializeDialog(needSave);
                result = dialog.ShowModalDialog();
            }));

            return result;
        }

        /// <summary>
        /// ログインダイアログをリセットして非表示にする
        /// </summary>
        public void ResetLoginDialog()
        {
            // ResetDialog runs before HideDialog, on the UI thread and synchronously, so the
            // dialog is both reset and hidden by the time this method returns.
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                LoginDialog dialog = mParentWindow.FindName("LoginDialog") as LoginDialog;
                dialog.ResetDialog();
                dialog.HideDialog();
            }));
        }

        /// <summary>
        /// 表紙写真選択ダイアログ表示
        /// </summary>
        /// <returns></returns>
        public bool ShowCoverSelectDialog()
        {
            bool result = false;

            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                CoverSelectDialog dialog = mParentWindow.FindName("CoverSelectDialog") as CoverSelectDialog;
                // The button type is set before InitializeDialog and ButtonWidth after it, on the
                // shared CoverSelectDialog instance.
                dialog.DialogButtonType = ButtonType.CoverSelect;
                dialog.InitializeDialog();
                dialog.ButtonWidth = 290;
                // The dialog is shown only when HasCoverData is true after initialization. With no
                // cover data nothing appears and the method returns false.
                if (dialog.HasCoverData)
                {
                    result = dialog.ShowModalDialog();
                }
            }));

            return result;
        }

        /// <summary>
        /// 購入エリアウォークスルーダイアログ表示
        /// </summary>
        public void ShowWalkThroughDialog()
        {
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                WalkThroughDialog dialog = mParentWindow.FindName("WalkThroughDialog") as WalkThroughDialog;
                dialog.InitializeDialog();
                dialog.ButtonWidth = 290;
                // This calls ShowDialog rather than ShowModalDialog and reads nothing back, so
                // there is no result to return.
                dialog.ShowDialog();
            }));
        }

        /// <summary>
        /// 写真選択ダイアログ表示[おまかせ]
        /// </summary>
        /// <param name="metaDataList"></param>
        /// <returns></returns>
        public SemiAutoSelectDialogResult ShowSemiAutoSelectDialog(List<PhotoMetaData> metaDataList)
        {
            SemiAutoSelectDialogResult result = new SemiAutoSelectDialogResult();

            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                PhotoSelectDialog dialog = mParentWindow.FindName("PhotoSelectDialog") as PhotoSelectDialog;
                // PhotoSelectDialog is the same named instance used by ShowManualSelectDialog. The
                // SemiAutoSelect button type set here, before InitializeDialog, is what separates
                // the two uses.
                dialog.DialogButtonType = ButtonType.SemiAutoSelect;
                dialog.InitializeDialog(metaDataList);
                // Accepted takes ShowModalDialog's return value, and IsPositiveAction is read from
                // the dialog after that call. With no parent window, both keep the defaults of a
                // new SemiAutoSelectDialogResult.
                result.Accepted = dialog.ShowModalDialog();
                result.IsPositiveAction = dialog.IsPositiveAction;
            }));

            return result;
        }

        /// <summary>
        /// 写真選択ダイアログ表示[じぶんで]
        /// </summary>
        /// <returns></returns>
        public ManualSelectDialogResult ShowManualSelectDialog(List<PhotoMetaData> metaDataList)
        {
            ManualSelectDialogResult result = new ManualSelectDialogResult();

            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                PhotoSelectDialog dialog = mParentWindow.FindName("PhotoSelectDialog") as PhotoSelectDialog;
                // Same steps as ShowSemiAutoSelectDialog but with the ManualSelect button type.
                // metaDataList is passed to InitializeDialog on every call.
                dialog.DialogButtonType = ButtonType.ManualSelect;
                dialog.InitializeDialog(metaDataList);
                result.Accepted = dialog.ShowModalDialog();
                result.IsPositiveAction = dialog.IsPositiveAction;
            }));

            return result;
        }

        /// <summary>
        /// アプリ終了の確認ダイアログ表示
        /// </summary>
        /// <returns></returns>
        public AppCloseType ShowAppCloseDialog(string message)
        {
            // Which confirmation is shown depends on whether the embedded browser is on the edit
            // page. On the edit page, CommonDialog offers three answers. Elsewhere, a yes/no
            // confirmation uses resource ID000_12 and ignores the message argument.
            string LOG_TAG = "ShowAppCloseDialog";

            // CEF画面判定のレスポンスが複数スレッドで混在しちゃうので、ここで取得しておく
            bool isEdit = CefSharpController.Instance.IsEditPage();

            if (isEdit)
            {
                AppLog.Instance.Trace($"■■■編集画面からアプリ終了が要求されました", name: LOG_TAG);
                // Cefの[TOPに戻る]ボタンが機能するかどうか
                bool btnEnabled = CefSharpController.Instance.CallJS_TopBtnEnable();

                // ReturnTop is the starting value, so it is returned both when the neutral button
                // closed the dialog and when there is no parent window.
                AppCloseType result = AppCloseType.ReturnTop;

                /// ダイアログ表示までスレッドを待機状態にするため、Dispatcher.Invoke()を使う(Task.Run()だとスレッドの順序がイマイチ)
                mParentWindow?.Dispatcher.Invoke(new Action(() =>
                {
                    CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                    dialog.SetTitle(Resources.ID301_00);
                    dialog.SetMessage(message);
                    dialog.SetButtonType(ButtonType.AppClose);
                    dialog.btnNeutral.IsEnabled = btnEnabled;
                    if (btnEnabled)
                    {
                            YALog.AppLog.Instance.Trace($"○TOPに戻る：有効", name: LOG_TAG);
                    }
                    else
                    {
                        YALog.AppLog.Instance.Trace($"●TOPに戻る：無効", name: LOG_TAG);
                    }

                    dialog.ShowModalDialog();
                    // Worked cases: neutral pressed gives IsNeutralAction true and result stays
                    // ReturnTop; the positive button gives DialogResult true and Close; the
                    // negative button gives false and No.
                    if (!dialog.IsNeutralAction)
                    {
                        result = dialog.DialogResult ? AppCloseType.Close : AppCloseType.No;
                    }
                    YALog.AppLog.Instance.Trace($"■■■ ShowAppCloseDialog Result:{result} IsNeutralAction:{dialog.IsNeutralAction}", name: LOG_TAG);
                }));
                return result;
            }
            else
            {
                AppLog.Instance.Trace($"□□□編集画面以外からアプリ終了が要求されました", name: LOG_TAG);
                // Delegates to ShowConfirmDialog: true maps to Close, and false maps to No. The
                // no-parent case also returns false there, so it ends as No.
                return ShowConfirmDialog(Resources.ID000_12, ButtonType.YesNo) ? AppCloseType.Close : AppCloseType.No;
            }
        }

        /// <summary>
        /// 共通ダイアログ表示
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ShowCommonDialog(string message)
        {
            bool result = false;

            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                // Only the message is set here. The title and button type of the shared
                // CommonDialog are not changed by this method.
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetMessage(message);
                result = dialog.ShowModalDialog();
            }));

            return result;
        }

        /// <summary>
        /// 確認ダイアログ表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttonType"></param>
        /// <returns></returns>
        public bool ShowConfirmDialog(string message, ButtonType buttonType = ButtonType.YesNo)
        {
            AppLog.Instance.Trace("ShowConfirmDialog:Open");
            bool result = false;

            /// ダイアログ表示までスレッドを待機状態にするため、Dispatcher.Invoke()を使う(Task.Run()だとスレッドの順序がイマイチ)
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                // Title, message and button type are all set on each call because this
                // CommonDialog instance is also used by the other common-dialog methods.
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetTitle(Resources.ID301_00);
                dialog.SetMessage(message);
                dialog.SetButtonType(buttonType);
                result = dialog.ShowModalDialog();
                AppLog.Instance.Trace($"ShowConfirmDialog Result:{result}");
            }));

            return result;
        }

        /// <summary>
        /// 確認ダイアログ表示(非同期)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttonType"></param>
        /// <returns></returns>
        public void ShowConfirmDialogAsync(string message, ButtonType buttonType = ButtonType.YesNo)
        {
            YALog.AppLog.Instance.Trace("ShowConfirmDialogAsync:Open");
            bool result = false;

            // BeginInvoke queues the async delegate and this method returns at once. The answer
            // arrives later, only through OnDialogResult, raised after ShowModalDialogAsync
            // completes on the UI thread.
            mParentWindow?.Dispatcher.BeginInvoke(new Action(async () =>
            {
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetTitle(Resources.ID301_00);
                dialog.SetMessage(message);
                dialog.SetButtonType(buttonType);
                result = await dialog.ShowModalDialogAsync();
                // OnDialogResult is also raised by ShowInfoDialogAsync, so a subscriber cannot
                // tell from the bool alone which dialog produced it.
                OnDialogResult?.Invoke(result);
                YALog.AppLog.Instance.Trace($"ShowConfirmDialogAsync Result:{result}");
            }));
        }

        /// <summary>
        /// 情報ダイアログ表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttonType"></param>
        /// <returns></returns>
        public bool ShowInfoDialog(string message, ButtonType buttonType = ButtonType.Close)
        {
            bool result = false;

            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetTitle(Resources.ID301_01);
                dialog.SetMessage(message);
                dialog.SetButtonType(buttonType);
                result = dialog.ShowModalDialog();
            }));

            return result;
        }

        /// <summary>
        /// 情報ダイアログ表示(非同期)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="buttonType"></param>
        public System.Threading.Tasks.Task<bool> ShowInfoDialogAsync(string message, ButtonType buttonType = ButtonType.Close)
        {
            // The task completes with the user's answer once the queued dialog closes. The answer
            // is also raised through OnDialogResult.
            bool result = false;
            var completion = new System.Threading.Tasks.TaskCompletionSource<bool>();

            mParentWindow?.Dispatcher.BeginInvoke(new Action(async () =>
            {
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetTitle(Resources.ID301_01);
                dialog.SetMessage(message);
                dialog.SetButtonType(buttonType);
                result = await dialog.ShowModalDialogAsync();
                OnDialogResult?.Invoke(result);
                completion.TrySetResult(result);
            }));

            // When there is no parent window nothing was queued, so completion.Task would never
            // finish. An already completed task holding false is returned instead.
            return mParentWindow == null ? System.Threading.Tasks.Task.FromResult(result) : completion.Task;
        }

        /// <summary>
        /// エラーダイアログ表示(非同期)
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool ShowErrorDialog(string message, string title = null)
        {
            bool result = false;

            // A null or empty title falls back to resource ID301_02. For example,
            // ShowErrorDialog(msg) and ShowErrorDialog(msg, "") get the same title.
            if (string.IsNullOrEmpty(title))
            {
                title = Resources.ID301_02;
            }

            // BeginInvoke queues the dialog and returns without waiting for it to close. The
            // button type is fixed to OK.
            mParentWindow?.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommonDialog dialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                dialog.SetButtonType(ButtonType.OK);
                result = dialog.ShowModalDialog();
            }));

            return result;
        }
        /// <summary>
        /// 拡大表示ダイアログ表示
        /// </summary>
        /// <param name="thumbnailItemList"></param>
        /// <param name="thumbnailItem"></param>
        /// <returns>拡大表示ダイアログから変更された場合はそのList。削除ボタンによりダイアログが閉じた場合はnull</returns>
        public System.Threading.Tasks.Task<IReadOnlyList<ThumbnailItemControl>> ShowPreviewThumbnailDialogAsync(IReadOnlyList<ThumbnailItemControl> thumbnailItemList, ThumbnailItemControl thumbnailItem, int currentFrame, int maxFrame, Log_ScreenId screenId)
        {
            AppLog.Instance.Start("--------------------");

            IReadOnlyList<ThumbnailItemControl> newThumbnailItemList = null;

            /// ダイアログ表示までスレッドを待機状態にするため、Dispatcher.BeginInvoke()を使う(Task.Run()だとスレッドの順序がイマイチ)
            var task = mParentWindow?.Dispatcher.BeginInvoke(new Action(() =>
            {
                AppLog.Instance.Start("++++++++++++++++++++");
                PreviewThumbnailDialog dialog = mParentWindow.FindName("PreviewThumbnailDialog") as PreviewThumbnailDialog;
                // InitializeControl receives the list, the frame range and the screen id.
                // ShowDialog then receives the item to start from, before ShowModalDialog.
                dialog.InitializeControl(thumbnailItemList, currentFrame, maxFrame, screenId);
                dialog.ShowDialog(thumbnailItem);
                dialog.ShowModalDialog();
                // Read from the dialog after ShowModalDialog returns. Per the method's summary,
                // this is null when the dialog closed through the delete button.
                newThumbnailItemList = dialog.ThumbnailItemList;
                AppLog.Instance.End("++++++++++++++++++++");
            }));
            AppLog.Instance.Start("<<< 待機中… >>>");
            // Wait blocks the calling thread until the queued delegate has run. So
            // newThumbnailItemList is set before it is read, and the Task returned below is
            // already completed.
            task.Wait();
            AppLog.Instance.End("<<< 待機解除 >>>");

            AppLog.Instance.End("--------------------");
            return System.Threading.Tasks.Task.FromResult(newThumbnailItemList);
        }

        /// <summary>
        /// 進行状況ダイアログ更新
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="totalValue"></param>
        /// <returns></returns>
        public bool UodateProgressBarDialog(int currentValue, int totalValue)
        {
            // UpdateDialog runs synchronously on the UI thread. The method returns true whether or
            // not a parent window exists.
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                ProgressBarDialog dialog = mParentWindow.FindName("ProgressBarDialog") as ProgressBarDialog;
                dialog.UpdateDialog(currentValue, totalValue);
            }));

            return true;
        }

        /// <summary>
        /// アプリ動作ログ送信確認ダイアログ Dialog表示
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public void ShowSendDeviceInfoFileDialog(string message, string fileName)
        {
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                // Title ID301_01, the message and the file name are set, then ShowDialog is
                // called. Nothing is read back, though Invoke still waits for that call to return.
                SendDeviceInfoFileDialog dialog = mParentWindow.FindName("SendDeviceInfoFileDialog") as SendDeviceInfoFileDialog;
                dialog.SetTitle(Resources.ID301_01);
                dialog.SetMessage(message);
                dialog.SetFileName(fileName);
                dialog.ShowDialog();
            }));
        }

        /// <summary>
        /// 確認ダイアログ表示
        /// </summary>
        /// <param name="topMessage"></param>
        /// <param name="leftMessage"></param>
        /// <param name="rightMessage"></param>
        /// <param name="buttonType"></param>
        /// <returns></returns>
        public bool ShowSelectPhotoBorderCountDialog(string topMessage, string leftMessage, string rightMessage, ButtonType buttonType)
        {
            bool result = false;

            /// ダイアログ表示までスレッドを待機状態にするため、Dispatcher.Invoke()を使う(Task.Run()だとスレッドの順序がイマイチ)
            mParentWindow?.Dispatcher.Invoke(new Action(() =>
            {
                SelectPhotoBorderCountDialog dialog = mParentWindow.FindName("SelectPhotoBorderCountDialog") as SelectPhotoBorderCountDialog;
                dialog.SetTitle(Resources.ID301_01);
                // The three texts are passed to one SetMessage call in top, left, right order. The
                // button type comes from the caller.
                dialog.SetMessage(topMessage, leftMessage, rightMessage);
                dialog.SetButtonType(buttonType);
                result = dialog.ShowModalDialog();
            }));

            return result;
        }

        /// <summary>
        /// データをリセットして初期表示に戻す
        /// </summary>
        public bool ResetData()
        {
            // No dispatcher is used here, so the dialog is reached on the caller's thread. True is
            // returned once ResetData returns.
            PhotoSelectDialog photoSelectDialog = mParentWindow.FindName("PhotoSelectDialog") as PhotoSelectDialog;
            photoSelectDialog.ResetData();

            return true;
        }

        /// <summary>
        /// 指定したフォルダ部分のデータだけを削除する
        /// </summary>
        public bool DeleteSpecifiedFolderData(string folderPath)
        {
            // Like ResetData, this works on the caller's thread. Only folderPath is handed to the
            // dialog, and true is returned once the call finishes.
            PhotoSelectDialog photoSelectDialog = mParentWindow.FindName("PhotoSelectDialog") as PhotoSelectDialog;
            photoSelectDialog.DeleteSpecifiedFolderData(folderPath);

            return true;
        }

        #endregion
        /// <summary>
        /// ダイアログを非表示にする
        /// </summary>
        public void HideDialogs()
        {
            try
            {
                YALog.AppLog.Instance.Start("");
                /// ダイアログ非表示。表示していたら非表示にする
                mParentWindow?.Dispatcher.Invoke(new System.Action(() =>
                {
                    RenderingSettingDialog renderingSettingDialog = mParentWindow.FindName("RenderingSettingDialog") as RenderingSettingDialog;
                    if (renderingSettingDialog.IsVisible)
                    {
                        renderingSettingDialog?.HideDialog();
                    }
                    LoginDialog loginDialog = mParentWindow.FindName("LoginDialog") as LoginDialog;
                    if (loginDialog.IsVisible)
                    {
                        loginDialog?.HideDialog();
                    }
                    CoverSelectDialog coverSelectDialog = mParentWindow.FindName("CoverSelectDialog") as CoverSelectDialog;
                    if (coverSelectDialog.IsVisible)
                    {
                        coverSelectDialog?.HideDialog();
                    }
                    WalkThroughDialog walkThroughDialog = mParentWindow.FindName("WalkThroughDialog") as WalkThroughDialog;
                    if (walkThroughDialog.IsVisible)
                    {
                        walkThroughDialog?.HideDialog();
                    }
                    PhotoSelectDialog photoSelectDialog = mParentWindow.FindName("PhotoSelectDialog") as PhotoSelectDialog;
                    if (photoSelectDialog.IsVisible)
                    {
                        photoSelectDialog?.HideDialog();
                    }
                    CommonDialog commonDialog = mParentWindow.FindName("CommonDialog") as CommonDialog;
                    if (commonDialog.IsVisible)
                    {
                        commonDialog?.HideDialog();
                    }
                    PreviewThumbnailDialog previewThumbnailDialog = mParentWindow.FindName("PreviewThumbnailDialog") as PreviewThumbnailDialog;
                    if (previewThumbnailDialog.IsVisible)
                    {
                        previewThumbnailDialog?.HideDialog();
                    }
                    SendDeviceInfoFileDialog sendDeviceInfoFileDialog = mParentWindow.FindName("SendDeviceInfoFileDialog") as SendDeviceInfoFileDialog;
                    if (sendDeviceInfoFileDialog.IsVisible)
                    {
                        sendDeviceInfoFileDialog?.HideDialog();
                    }
                    SelectPhotoBorderCountDialog selectPhotoBorderCountDialog = mParentWindow.FindName("SelectPhotoBorderCountDialog") as SelectPhotoBorderCountDialog;
                    if (selectPhotoBorderCountDialog.IsVisible)
                    {
                        selectPhotoBorderCountDialog?.HideDialog();
                    }
                }));
            }
            catch (Exception ex)
            {
                // An exception thrown inside the delegate is rethrown by Invoke and caught here.
                // It is logged and not passed on, and dialogs after the failing one in the
                // sequence are left as they were.
                AppLog.Instance.Error(ex);
            }
            finally
            {
                // Pairs with the Start call above and runs on both the success and failure paths.
                AppLog.Instance.End("");
            }
        }
    }
}
