/*
 * Singleton controller for album operations that are driven by dialogs: copying, deleting, sharing
 * and restoring saved albums, moving local or temporary save data to the web after automatic
 * login, and uploading original photos. A public operation usually asks the user through
 * DialogController, then calls AlbumUserCheckHelper or WebApiAccessor, and hands follow-up work to
 * PageController or BookshelfController or raises Updated. Photo uploads run through one
 * SharePhotoHelper whose progress, completion and error events are wired once in the constructor.
 * Completion with a non-empty save ID triggers web sharing, while the empty ID that UploadAsync
 * passes skips it. Failures are mostly logged rather than thrown, so callers learn the outcome
 * from the returned bool or save ID.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Extensions;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Properties;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// アルバム関連コントローラー
    /// </summary>
    public class AlbumController
    {
        #region 公開フィールド

        #region シングルトン
        /// <summary>
        /// Created once when the type initializes. The parameterless constructor has no access
        /// modifier and is therefore private, so this field holds the only instance.
        /// </summary>
        static readonly AlbumController mInstance = new AlbumController();
        /// <summary>
        /// アルバムコントローラのシングルトンインスタンス
        /// </summary>
        public static AlbumController Instance => mInstance;
        #endregion

        #region Event
        /// <summary>
        /// エラー発生時のイベントを受ける際に使用する
        /// </summary>
        public delegate void ErrorHandler(int funcResult);
        public event ErrorHandler OnError;

        /// <summary>
        /// データ更新時のイベントを受ける際に使用する
        /// </summary>
        public delegate void UpdatedEventHandler(AlbumType albumType);
        /// <summary>
        /// Raised with AlbumType.SaveData after a successful save-data copy in CopyAsync, and with
        /// AlbumType.TempData when UpdateTempSaveDataAsync gets the Deleted status.
        /// </summary>
        public event UpdatedEventHandler Updated;
        #endregion

        /// <summary>
        /// AutoLayout完了フラグ
        /// true:AutoLayout完了
        /// </summary>
        public bool AutoLayoutCompleted { get; private set; }

        #endregion

        #region 非公開フィールド

        /// <summary>
        /// One helper serves both ShareAsync, which passes a save ID, and UploadAsync, which passes
        /// an empty one, so the completion handler decides what to do from the save ID it receives.
        /// </summary>
        private SharePhotoHelper mSharePhotoHelper;

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクター
        /// </summary>
        AlbumController()
        {
            // The instance is a singleton, so this runs once and each helper event gets exactly
            // one subscription from this class.
            this.mSharePhotoHelper = new SharePhotoHelper();
            this.mSharePhotoHelper.Uploaded += SharePhotoHelper_Uploaded;
            this.mSharePhotoHelper.AllCompleted += SharePhotoHelper_AllCompletedAsync;
            this.mSharePhotoHelper.OnError += SharePhotoHelper_OnError;
        }

        /// <summary>
        /// リトライイベント追加
        /// </summary>
        private void AddRetryDialogEvent()
        {
            // Removing before adding keeps a single subscription even if this is called twice.
            // Removing a handler that is not attached is a no-op in C#.
            TempSaveDataHelper.OnRetryDialog -= ShowRetryDialog;
            TempSaveDataHelper.OnRetryDialog += ShowRetryDialog;
        }

        /// <summary>
        /// リトライイベント削除
        /// </summary>
        private void DeleteRetryDialogEvent()
        {
            TempSaveDataHelper.OnRetryDialog -= ShowRetryDialog;
        }

        /// <summary>
        /// リトライダイアログ表示
        /// </summary>
        /// <returns></returns>
        private bool ShowRetryDialog()
        {
            var errorMsg = Resources.ID000_03;
            // The bool answer from the Retry dialog goes back to whatever raised
            // TempSaveDataHelper.OnRetryDialog.
            return DialogController.Instance.ShowInfoDialog(errorMsg, ButtonType.Retry);
        }

        /// <summary>
        /// アルバムコピー処理
        /// </summary>
        /// <param name="bookData">書籍データ</param>
        public async Task CopyAsync(BookDataBase bookData)
        {
            using (WebApiAccessor accessor = new WebApiAccessor())
            {
                //保存データチェックを行う→コピー処理orエラー表示
                var userCheckResult = await AlbumUserCheckHelper.CallSaveDataCheck(bookData);

                // A null check result means no response at all. Here the bookshelf is refreshed
                // before returning, unlike the CheckResponse failure branch further down, which
                // only logs.
                if (userCheckResult == null)
                {
                    await BookshelfController.Instance.UpdateAsync();
                    AppLog.Instance.Error("●●●●コピー処理失敗 - 共有状態チェックエラー");
                    return;
                }

                if (userCheckResult.CheckResponse())
                {
                    // CheckResult true lets the copy proceed. False is treated as having no free
                    // slot for an album being edited, and the user only gets a message.
                    if (userCheckResult.CheckResult)
                    {
                        try
                        {
                            // The wait wall covers every await below, and the finally block hides
                            // it whether those steps succeed, fail or throw.
                            WaitWallController.Instance.ShowWaitWall();
                            //アルバムIDをGETする
                            var html5AlbumiDResult = await accessor.GetAlbumIdAsync();

                            if (html5AlbumiDResult.CheckResponse())
                            {
                                //Web保存画面から呼ばれた時の処理で保存IDを引き継ぐ
                                bookData.ApplicationId = html5AlbumiDResult.ApplicationId;
                                // The order matters. ApplicationId and NewAlbumId must be on
                                // bookData before CallSaveDataCopy receives it, and the SaveId
                                // returned by that copy must be set before CopyAlbum reads it.
                                bookData.NewAlbumId = html5AlbumiDResult.AlbumId;

                                //保存データをコピーする
                                var saveDataCopyResult = await AlbumUserCheckHelper.CallSaveDataCopy(bookData);

                                // Only a non-null response that passes CheckResponse and reports
                                // CopyResult leads to the local copies. Any other outcome is
                                // logged and nothing local changes.
                                if (saveDataCopyResult != null && saveDataCopyResult.CheckResponse() && saveDataCopyResult.CopyResult)
                                {
                                    //保存IDをセットする。
                                    bookData.SaveId = saveDataCopyResult.SaveId;

                                    //アルバム情報のコピー
                                    if (AlbumDataAccessor.Instance.CopyAlbum(bookData.AlbumId, bookData.NewAlbumId, bookData.SaveId))
                                    {
                                        AppLog.Instance.Trace("○○○○コピー処理成功");
                                    }
                                    else
                                    {
                                        AppLog.Instance.Error("●●●●コピー処理失敗 - アルバム情報コピーエラー");
                                    }

                                    //サムネコピー
                                    PageController.Instance.CopyAlbum(bookData);
                                    // This line is reached even when CopyAlbum returned false,
                                    // because that result is only logged. The thumbnail copy and
                                    // this event happen either way.
                                    this.Updated?.Invoke(AlbumType.SaveData);
                                }
                                else
                                {
                                    //Web保存コピー失敗時
                                    AppLog.Instance.Error("●●●●コピー処理失敗 - Web保存コピーエラー");
                                }
                            }
                            else
                            {
                                AppLog.Instance.Error("●●●●コピー処理失敗 - ID取得エラー");
                            }
                        }
                        finally
                        {
                            WaitWallController.Instance.HideWaitWall();
                        }
                    }
                    else
                    {
                        //編集中アルバム枠に空きがありません。
                        //アルバムコピー出来ない時は、コピー中止させてダイアログメッセージを表示して終わる
                        var message = Resources.ID001_08;
                        // The dialog's return value is not used, and the copy ends here.
                        DialogController.Instance.ShowInfoDialog(message, ButtonType.OK);
                    }
                }
                else
                {
                    //共有状態チェック失敗時
                    AppLog.Instance.Error("●●●●コピー処理失敗 - 共有状態チェックエラー");
                }
            }
        }

        /// <summary>
        /// アルバム削除処理
        /// </summary>
        /// <param name="bookData">書籍データ</param>
        public async Task<bool> DeleteAsync(BookDataBase bookData)
        {
            //削除確認メッセージ
            var message = Resources.ID001_05;
            // If the user declines, the method returns false without contacting the server.
            var result = DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo);

            if (result)
            {
                //保存IDで削除をする
                var saveDataDeleteResult = await AlbumUserCheckHelper.CallSaveDataDelete(bookData);

                // Success needs a non-null response with FuncResult 0. Anything else sets result
                // to false so the caller sees a failure.
                if (saveDataDeleteResult != null && saveDataDeleteResult.FuncResult == 0)
                {
                    AppLog.Instance.Trace("○○○○削除処理成功");
                }
                else
                {
                    //削除失敗時
                    AppLog.Instance.Error("●●●●削除処理失敗");
                    result = false;
                }
            }
            // This is true only when the user confirmed and the delete succeeded. The method
            // itself raises no Updated event.
            return result;
        }

        /// <summary>
        /// アルバム共有処理
        /// </summary>
        /// <param name="bookData">書籍データ</param>
        public async Task<bool> ShareAsync(BookDataBase bookData)
        {
            //共有確認メッセージ
            var message = Resources.ID001_06;
            // result keeps the dialog answer and nothing below changes it, so true is returned
            // even when login is null, the photo check fails or the album is not found.
            var result = DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo);

            if (result)
            {
                using (WebApiAccessor webApiAccessor = new WebApiAccessor())
                {
                    //ログイン情報取得
                    var login = UserSettingsAccessor.Instance.Settings.UserInfo.Login;

                    // Sharing requires login information. Without it the confirmed call does
                    // nothing more.
                    if (login != null)
                    {
                        //albumの写真のチェック チェック結果が良好ならば共有処理
                        var photoIdResponse = webApiAccessor.CheckAlbumUploadedPhotoShare(bookData, login);

                        // CheckAlbumUploadedPhotoShare is called without await. Its photo ID list
                        // becomes the album's OriginalPhotoIdList before the upload starts.
                        if (photoIdResponse.CheckResponse())
                        {
                            //アルバム情報取得
                            var albumInfo = AlbumDataAccessor.Instance.LoadAlbum(bookData.AlbumId);
                            if (albumInfo != null)
                            {
                                //アルバム情報のオリジナルIDリストに保存
                                albumInfo.OriginalPhotoIdList = photoIdResponse.GetPhotoIdItemList();

                                //保存IDをセット
                                string saveId = bookData.SaveId;

                                // Start is not awaited. Completion arrives through
                                // SharePhotoHelper_AllCompletedAsync, which shares only when the
                                // save ID it receives is non-empty.
                                this.mSharePhotoHelper.Start(albumInfo, saveId);
                            }
                            else
                            {
                                AppLog.Instance.Error($"Album[{bookData.AlbumId}]が見つかりませんでした。");
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// WEB復元
        /// </summary>
        /// <param name="bookData">書籍データ</param>
        public async Task<bool> WebRestoreAsync(BookDataBase bookData)
        {
            // 上書きフラグを次の画面で使う
            bool overwrittenData = false;

            using (WebApiAccessor webApiAccessor = new WebApiAccessor())
            {
                SaveDataCheckResponse userCheckResult = await AlbumUserCheckHelper.CallSaveDataCheck(bookData);

                // Trace of the return value: a null check result gives true; a failed
                // CheckResponse gives false; CheckResult true opens the restore page and gives
                // false; CheckResult false shows the no-slot message and gives true.
                if (userCheckResult == null)
                {
                    //上書きデータあり フラグ
                    overwrittenData = true;
                    return overwrittenData;
                }

                if (userCheckResult.CheckResponse())
                {
                    if (userCheckResult.CheckResult)
                    {
                        //アルバム情報があったら、アルバム上書き画面へ
                        PageController.Instance.DoWebRestore(bookData);
                    }
                    else
                    {
                        //編集中アルバムに残りが0なのでWeb保存化動作拒否
                        string message = Resources.ID001_07;
                        DialogController.Instance.ShowInfoDialog(message, ButtonType.OK);

                        //上書きデータあり フラグ
                        overwrittenData = true;
                    }
                }
            }
            return overwrittenData;
        }

        /// <summary>
        /// 自動ログイン：ローカル保存データのWeb保存化処理
        /// </summary>
        /// <returns></returns>
        public async Task<string> UpdateSaveDataAsync(BookDataBase bookData, UserSettings userSettings)
        {
            // The empty string is returned when the overwrite is refused, when the check or the
            // upload fails, or when an exception is caught.
            string saveId = "";

            try
            {
                AppLog.Instance.Start();

                //自動ログイン：この時のみAlbumIdを退避しておき処理後に戻す
                string albumId = userSettings.AlbumId;

                //保存データ上書き保存許可確認
                if (await this.CheckOverWrittenSaveData(bookData) == true)
                {
                    AppLog.Instance.Trace("□□□□上書き保存を許可しました");

                    //ローカル保存データをWeb保存化処理（自動ログイン用）
                    AppLog.Instance.Trace($"自動ログイン：ローカル保存 >>>> Web保存：STR");
                    // albumId was read before this call. SaveLocalSaveData calls
                    // UserSettingsAccessor.Instance.Delete on success, and the value read earlier
                    // is what gets written back below.
                    saveId = await SaveLocalSaveData(bookData.Share);

                    //自動ログイン：退避しておいたAlbumIdをUserSettingsにSet
                    if(!string.IsNullOrEmpty(albumId))
                    {
                        // When albumId is non-empty, saveId is stored even if it is empty because
                        // the upload failed. When albumId is empty, neither field is touched.
                        userSettings.SaveId = saveId;
                        userSettings.AlbumId = albumId;
                    }

                    // Once the overwrite is approved, the settings are persisted whatever the
                    // upload outcome was.
                    UserSettingsAccessor.Instance.Save();
                    AppLog.Instance.Trace($"自動ログイン：ローカル保存 >>>> Web保存：END");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so callers see only the empty saveId.
                AppLog.Instance.Error(ex);
            }
            finally
            {
                AppLog.Instance.End();
            }
            return saveId;
        }

        /// <summary>
        /// 自動ログイン：一時保存データのWeb保存化処理
        /// </summary>
        /// <returns></returns>
        public async Task<string> ConvertSaveDataAsync()
        {
            string saveId = "";

            try
            {
                AppLog.Instance.Start();

                //一時保存データをWeb保存化処理（自動ログイン用）
                AppLog.Instance.Trace($"自動ログイン： 一時保存 >>>> Web保存：STR");
                saveId = await ConvertTempSaveData();
                // The settings are saved whether or not the conversion produced a save ID. An
                // exception before this line skips the save and leaves the empty string.
                UserSettingsAccessor.Instance.Save();
                AppLog.Instance.Trace($"自動ログイン： 一時保存 >>>> Web保存：END");
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
            finally
            {
                AppLog.Instance.End();
            }
            return saveId;
        }

        /// <summary>
        /// 保存データ上書き保存許可確認
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CheckOverWrittenSaveData(BookDataBase bookData)
        {
            // The method also returns false when the check response is null or fails
            // CheckResponse, and in that case no local data is deleted.
            bool approved = false;
            var overWrittenResult = await AlbumUserCheckHelper.CallSaveDataCheck(bookData);

            if (overWrittenResult != null && overWrittenResult.CheckResponse())
            {
                // CheckResult true means nothing would be overwritten, so approval needs no
                // dialog. False asks the user with the OverWrite/NoOverWrite buttons, and the
                // answer becomes the approval.
                if(overWrittenResult.CheckResult)
                {
                    AppLog.Instance.Trace("□□□□上書き確認無し");
                    approved = true;
                }
                else
                {
                    AppLog.Instance.Trace("■■■■上書き確認あり");
                    var message = Resources.ID001_09;
                    approved = DialogController.Instance.ShowInfoDialog(message, ButtonType.OverWriteNoOverWrite);
                }

                // Refusing the overwrite deletes the local save data and persists that change
                // through SaveTempSaveData before false is returned.
                if (approved == false)
                {
                    AppLog.Instance.Trace("■■■■上書き保存を拒否しました >>>> ローカル保存を削除します");
                    //上書き拒否時の処理
                    UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
                    UserSettingsAccessor.Instance.SaveTempSaveData();
                }
            }
            else
            {
                AppLog.Instance.Error("■■■■上書きデータの確認に失敗しました");
            }
            return approved;
        }

        /// <summary>
        /// ローカル保存を、Web保存に変更する
        /// </summary>
        /// <returns></returns>
        private async Task<string> SaveLocalSaveData(bool share)
        {
            string saveId = string.Empty;
            // share comes from bookData.Share, as passed by UpdateSaveDataAsync.
            var postSaveResult = await AlbumUserCheckHelper.CallPostSaveData(share);

            // A null response leaves the local data in place and returns the empty string.
            if (postSaveResult == null)
            {
                AppLog.Instance.Error("●●●●Web保存できないデータでした");
                return saveId;
            }

            //継続可能
            if (postSaveResult.FuncResult == 0)
            {
                // FuncResult 0 means the call went through, and SaveResult then says whether the
                // data was stored. The local settings are deleted only when both hold.
                if (postSaveResult.SaveResult)
                {
                    AppLog.Instance.Trace($"○○○○Web保存化に成功しました SaveId[{postSaveResult.SaveId}] >>>> ローカル保存を削除します");
                    saveId = postSaveResult.SaveId;

                    //ローカル保存を削除する
                    UserSettingsAccessor.Instance.Delete();
                }
                else
                {
                    AppLog.Instance.Error("●●●●Web保存化に失敗しました");
                }
            }
            else
            {
                AppLog.Instance.Error("●●●●Web保存時：通信エラー");
            }
            return saveId;
        }

        /// <summary>
        /// コンソールの一時データをマイページ画面の編集中アルバムに追加
        /// </summary>
        /// <returns></returns>
        public async Task<string> UpdateTempSaveDataAsync()
        {
            //リトライを行いながらの動作にする
            AddRetryDialogEvent();

            // The retry handler is attached only around this call, so the Retry dialog can answer
            // TempSaveDataHelper while SaveTempDataAsync runs. It is detached right after.
            var status = await TempSaveDataHelper.SaveTempDataAsync();
            DeleteRetryDialogEvent();

            // For Deleted, the user is told, the local and temporary data are cleared,
            // Updated(TempData) is raised and null is returned. Other methods here use the empty
            // string for failure instead.
            if (status == SaveResponseStatus.Deleted)
            {
                //コンソールの一時保存データを削除する 確認メッセージを表示後にクリア
                var message = Resources.ID001_10;
                DialogController.Instance.ShowConfirmDialog(message, ButtonType.Close);

                //ローカル保存しているデータを削除した上で一時保存ファイルの削除を行う。
                UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
                UserSettingsAccessor.Instance.SaveTempSaveData();

                //エラー
                AppLog.Instance.Error("●●●●一時保存化に失敗しました: 保存期間終了");

                //マイページ更新
                this.Updated?.Invoke(AlbumType.TempData);
                return null;
            }
            else
            {
                // Any other status returns whatever SaveId the settings currently hold.
                return UserSettingsAccessor.Instance.Settings.SaveId;
            }
        }

        /// <summary>
        /// コンソールの一時保存データをマイページ画面の編集中アルバムに追加
        /// </summary>
        /// <returns></returns>
        private async Task<string> ConvertTempSaveData()
        {
            string saveId = string.Empty;

            //自動ログイン時の一時保存データ編集中化
            var saveConvertResult = await AlbumUserCheckHelper.CallSaveDataConvert();

            // This follows the same pattern as SaveLocalSaveData: a null response, a non-zero
            // FuncResult or a false ConvertResult yields the empty string. Unlike that method,
            // nothing local is deleted on success.
            if (saveConvertResult == null)
            {
                AppLog.Instance.Error("●●●●ユーザーの保存データに更新できないデータでした");
                return saveId;
            }

            //保存データ移動
            if (saveConvertResult.FuncResult == 0)
            {
                if (saveConvertResult.ConvertResult)
                {
                    AppLog.Instance.Trace($"○○○○ユーザーの保存データへの更新に成功しました SaveId[{saveConvertResult.SaveId}] ");
                    saveId = saveConvertResult.SaveId;
                }
                else
                {
                    AppLog.Instance.Error("●●●●ユーザーの保存データへの更新に失敗しました");
                }
            }
            else
            {
                //エラー
                AppLog.Instance.Error("●●●●ユーザーの保存データへの更新時：通信エラー");
            }
            return saveId;
        }

        /// <summary>
        /// 再注文処理
        /// </summary>
        /// <param name="bookData"></param>
        public async Task ReorderAsync(PurchaseData bookData)
        {
            // The method contains no await, so it runs synchronously and the returned task is
            // already complete.
            PageController.Instance.DoReorder(bookData);
        }

        /// <summary>
        /// オリジナル画像のアップロード処理
        /// </summary>
        public void UploadAsync()
        {
            using (WebApiAccessor accessor_in = new WebApiAccessor())
            {
                //編集中アルバム情報取得
                var albumInfo = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;

                if (albumInfo != null)
                {
                    // The empty save ID makes the completion handler log a pass-through instead of
                    // sharing, so this is a plain upload of the album being edited.
                    this.mSharePhotoHelper.Start(albumInfo, "");
                }
                else
                {
                    AppLog.Instance.Error("AlbumInfoが見つかりませんでした。");
                }
            }
        }

        /// <summary>
        /// アップロード進捗イベント受取処理
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="totalValue"></param>
        private void SharePhotoHelper_Uploaded(int currentValue, int totalValue)
        {
            // The current and total counts pass straight to the progress-bar dialog.
            DialogController.Instance.UodateProgressBarDialog(currentValue, totalValue);
        }

        /// <summary>
        /// アップロード完了通知受取処理
        /// </summary>
        private void SharePhotoHelper_AllCompletedAsync(string saveId)
        {
            //saveIdが入っていなかったら、通常のアップロードを行うので処理をスルーする。

            AppLog.Instance.Start();

            // The body runs on the thread pool and the task is not awaited, so this handler
            // returns before any sharing finishes.
            var configuredTaskAwaitable = Task.Run(async () =>
            {
                using (WebApiAccessor accessor_in = new WebApiAccessor())
                {
                    //ユーザー保存している時のみ共有化する
                    if (UserSettingsAccessor.Instance.Settings.UserInfo.Login != null)
                    {
                        // Sharing needs both login information and a non-empty save ID. An empty
                        // ID, as passed by UploadAsync, only logs the pass-through.
                        if (!string.IsNullOrEmpty(saveId))
                        {
                            //保存共有化
                            var saveShareResult = await AlbumUserCheckHelper.CallSaveDataShare(saveId);

                            // A null response or one that fails CheckResponse ends here without a
                            // log entry. Only a false ShareResult is logged.
                            if (saveShareResult != null && saveShareResult.CheckResponse())
                            { 
                                if (saveShareResult.ShareResult)
                                {
                                    AppLog.Instance.Trace("○○○○共有処理成功");
                                    //共有完了通知
                                    var message = Resources.ID308_05;
                                    // On success the user is told first, then the bookshelf is
                                    // refreshed with AlbumType.SaveData.
                                    DialogController.Instance.ShowInfoDialog(message, ButtonType.OK);

                                    //マイページ画面更新
                                    BookshelfController.Instance.Album_Updated(AlbumType.SaveData);
                                }
                                else
                                {
                                    //エラー保存共有化
                                    AppLog.Instance.Error("●●●●共有処理失敗");
                                }
                            }
                        }
                        else
                        {
                            AppLog.Instance.Trace("○○○○共有処理スルー");
                        }
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// エラー発生時処理
        /// </summary>
        private void SharePhotoHelper_OnError(int funcResult)
        {
            // The shared helper's upload is stopped before the error is logged and shown.
            AppLog.Instance.Start("<<<< PhotoUploader OnError >>>>");

            //アプロードを止める
            this.mSharePhotoHelper.Stop();

            //エラーなのでフロー終了
            AppLog.Instance.Error("オリジナル画像のアップロードでエラーが発生しました。");

            //エラーダイアログを表示して終わる。
            var message = Resources.ID008_03;
            // The dialog's answer is not used. DeleteLocalDataAndMoveTopPage runs whichever button
            // is pressed.
            DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo);

            //ローカルデータ削除、編集画面削除をしてトップページへ移動する。
            PageController.Instance.DeleteLocalDataAndMoveTopPage();
        }

        /// <summary>
        /// イベントハンドラ登録
        /// </summary>
        private void AddEventHandler()
        {
        }

        /// <summary>
        /// イベントハンドラ削除
        /// </summary>
        private void RemoveEventHandler()
        {
        }

        #endregion
    }
}
