/*
 * Wraps the save-data web API calls (post, check, convert from temp data, copy, remove, share) in
 * one shared handling path. Each call first tests FuncResult for an expired session, which
 * triggers the overtime logout. Otherwise it maps Status through CheckStatus to CONTINUE, BREAK or
 * RETURN, which decides whether the response is returned, null is returned, or handling goes on.
 * For check, copy, delete and share, going on leads into CheckUserAccount. That method loops
 * through the login dialog, re-calling the same API via CallSaveDataApi, until a status ends it or
 * the user agrees to delete local save data. Every member is static, and the dialogs change the
 * shared settings held by UserSettingsAccessor.Instance.
 */
using System;
using System.Threading.Tasks;

using YALog;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Properties;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// Holds no instance state; the state it reads and changes lives in the UserSettingsAccessor,
    /// DialogController, WaitWallController and BookshelfController singletons.
    /// </summary>
    public class AlbumUserCheckHelper
    {
        /// <summary>
        /// [POST]SaveDataリクエスト
        /// </summary>
        private const string POST_SAVE = "api/SaveData";

        /// <summary>
        /// [GET]SaveData/Checkリクエスト
        /// </summary>
        private const string SAVE_CHECK = "api/SaveData/Check";

        /// <summary>
        /// [GET]SaveData/ConvertFromTempDataリクエスト
        /// </summary>
        private const string SAVE_CONVERT = "api/SaveData/ConvertFromTempData";

        /// <summary>
        /// [GET]SaveData/Copyリクエスト
        /// </summary>
        private const string SAVE_COPY = "api/SaveData/Copy";

        /// <summary>
        /// [GET]SaveDataList/Removeリクエスト
        /// </summary>
        private const string SAVE_DELETE = "api/SaveDataList/Remove";

        /// <summary>
        /// [GET]SaveData/Shareリクエスト
        /// </summary>
        private const string SAVE_SHARE = "api/SaveData/Share";

        /// <summary>
        /// Codes returned by CheckStatus. RETURN hands the response back, which covers both "no
        /// matching data" and connection failure, so a returned response is not necessarily a
        /// success. BREAK makes callers return null. CONTINUE falls through to the login handling.
        /// </summary>
        private const int CONTINUE = 0; // 続行
        private const int BREAK = 1;    // ループを解除し続行
        private const int RETURN = 2;   // ループを解除し返却

        /// <summary>
        /// Only these two FuncResult values are tested; in CallSaveDataConvert any other value
        /// falls through to the status check.
        /// </summary>
        private const int FUNCRESULT_SUCCESS = 0;   // 成功
        private const int FUNCRESULT_LOGOUT = 3;    // セッション切れ

        /// <summary>
        /// SaveData Post API
        /// </summary>
        /// <param name="shared">共有データかどうか</param>
        /// <returns>レスポンスレスポンス</returns>
        public static async Task<SaveDataResponse> CallPostSaveData(bool shared = false)
        {
            using (var accessor = new WebApiAccessor())
            {
                //ユーザー情報を取得
                var userInfo = UserSettingsAccessor.Instance.Settings;
                // Login is null when UserInfo is null and is passed on as is.
                var login = userInfo.UserInfo?.Login;

                // SaveData Post API
                var saveDataResponse = await accessor.PostSaveDataAsync(userInfo, login, shared);

                // アップロードが不可（セッション切れ）
                var funcResult = saveDataResponse.FuncResult;
                // On session expiry the overtime logout runs, then CheckLoginResult blocks until
                // the user logs in or agrees to delete the local data; null is returned in either
                // case.
                if (funcResult == FUNCRESULT_LOGOUT)
                {
                    // ログアウト処理
                    ShowOverTimeLogout();

                    CheckLoginResult();

                    return null;
                }

                // ステータスチェック
                switch (CheckStatus(saveDataResponse.Status))
                {
                    // Reached for SaveResponseStatus.None and for any unrecognised status, the
                    // latter after the connection error dialog.
                    case RETURN:    // 返却
                        return saveDataResponse;
                    // Reached for Deleted, NoSaveData, or an unauthorized user who chose deletion;
                    // the dialogs have already run inside CheckStatus.
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // Only the CONTINUE case gets here; the login dialog is shown once, its result is
                // ignored and null is returned.
                ShowLoginsDialog();

                return null;
            }
        }

        /// <summary>
        /// 保存データ確認API
        /// </summary>
        /// <param name="bookData">本棚アイテム情報</param>
        /// <returns>レスポンス</returns>
        public static async Task<SaveDataCheckResponse> CallSaveDataCheck(BookDataBase bookData)
        {
            using (var accessor = new WebApiAccessor())
            {
                // CallSaveDataApi returns dynamic, so saveData and the later returns are bound at
                // run time rather than checked by the compiler.
                var saveData = await CallSaveDataApi(SAVE_CHECK, bookData);

                // Unlike CallPostSaveData, an expired session here ends with the overtime logout
                // only; CheckLoginResult is not run.
                if (saveData.FuncResult == FUNCRESULT_LOGOUT)
                {
                    ShowOverTimeLogout();

                    return null;
                }

                // ステータスチェック
                switch (CheckStatus(saveData.Status))
                {
                    case RETURN:    // 返却
                        return saveData;
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // ユーザー権限チェック
                saveData = await CheckUserAccount(bookData, SAVE_CHECK);

                // Null unless a retry inside CheckUserAccount produced a RETURN status.
                return saveData;
            }
        }

        /// <summary>
        /// 一時保存データ保存API
        /// </summary>
        /// <returns>レスポンス</returns>
        public static async Task<SaveDataConvertFromTempDataResponse> CallSaveDataConvert()
        {
            // アルバムID退避
            var albumId = UserSettingsAccessor.Instance.Settings.AlbumId;

            // AlbumId is read before the await so the value from before the API call can be
            // written back on success.
            using (var accessor = new WebApiAccessor())
            {
                // 保存データ保存API
                var saveData = await accessor.PostSaveDataConvertFromTempDataAsync();

                switch (saveData.FuncResult)
                {
                    // On success the settings are always saved. SaveId and AlbumId are set first,
                    // but only when the captured albumId is non-empty. For example, with albumId
                    // "" the stored SaveId is left untouched and only Save runs.
                    case FUNCRESULT_SUCCESS:
                        // OverTimeLogoutProcess後に上書き保存しないように保存IDをセット
                        // アルバムIDが空の場合(課金後)はCAPIレスポンスの値を使用
                        if (!string.IsNullOrEmpty(albumId))
                        {
                            // Writing back the captured AlbumId replaces whatever Settings.AlbumId
                            // holds after the call.
                            UserSettingsAccessor.Instance.Settings.SaveId = saveData.SaveId;
                            UserSettingsAccessor.Instance.Settings.AlbumId = albumId;
                        }

                        // ユーザー情報保存
                        UserSettingsAccessor.Instance.Save();
                        return saveData;
                    // Session expiry here returns null without going on to the status check.
                    case FUNCRESULT_LOGOUT:
                        ShowOverTimeLogout();
                        return null;
                    default:
                        break;
                }

                // ステータスチェック
                switch (CheckStatus(saveData.Status))
                {
                    case RETURN:    // 返却
                        return saveData;
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // Same fallback as CallPostSaveData: a single login prompt whose result is
                // ignored, then null.
                ShowLoginsDialog();

                return null;
            }
        }

        /// <summary>
        /// 保存データコピーAPI
        /// </summary>
        /// <param name="bookData">本棚アイテム情報</param>
        /// <returns>レスポンス</returns>
        public static async Task<SaveDataCopyResponse> CallSaveDataCopy(BookDataBase bookData)
        {
            using (var accessor = new WebApiAccessor())
            {
                // Follows the same check, status and user-account sequence as CallSaveDataCheck,
                // using the copy endpoint.
                var saveData = await CallSaveDataApi(SAVE_COPY, bookData);

                if (saveData.FuncResult == FUNCRESULT_LOGOUT)
                {
                    ShowOverTimeLogout();

                    return null;
                }

                // ステータスチェック
                switch (CheckStatus(saveData.Status))
                {
                    case RETURN:    // 返却
                        return saveData;
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // ユーザー権限チェック
                saveData = await CheckUserAccount(bookData, SAVE_COPY);

                return saveData;
            }
        }

        /// <summary>
        /// 保存データ削除API
        /// </summary>
        /// <param name="bookData">本棚アイテム情報</param>
        /// <returns>レスポンス</returns>
        public static async Task<SaveDataListRemoveResponse> CallSaveDataDelete(BookDataBase bookData)
        {
            using (var accessor = new WebApiAccessor())
            {
                // Same sequence as CallSaveDataCheck; for SAVE_DELETE, CallSaveDataApi posts to
                // the list-remove endpoint.
                var saveData = await CallSaveDataApi(SAVE_DELETE, bookData);

                if (saveData.FuncResult == FUNCRESULT_LOGOUT)
                {
                    ShowOverTimeLogout();

                    return null;
                }

                // ステータスチェック
                switch (CheckStatus(saveData.Status))
                {
                    case RETURN:    // 返却
                        return saveData;
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // ユーザー権限チェック
                saveData = await CheckUserAccount(bookData, SAVE_DELETE);

                return saveData;
            }
        }

        /// <summary>
        /// 共有アルバム用保存データAPI
        /// </summary>
        /// <param name="saveId">保存ID</param>
        /// <returns>レスポンス</returns>
        public static async Task<SaveDataShareResponse> CallSaveDataShare(string saveId)
        {
            using (var accessor = new WebApiAccessor())
            {
                // For SAVE_SHARE, CallSaveDataApi reads only SaveId from bookData, so a bare
                // instance carrying the id is enough; the same object is reused for the retries in
                // CheckUserAccount.
                var bookData = new BookDataBase();
                bookData.SaveId = saveId;

                var saveData = await CallSaveDataApi(SAVE_SHARE, bookData);
                
                if (saveData.FuncResult == FUNCRESULT_LOGOUT)
                {
                    ShowOverTimeLogout();

                    return null;
                }

                // ステータスチェック
                switch (CheckStatus(saveData.Status))
                {
                    case RETURN:    // 返却
                        return saveData;
                    case BREAK:     // 続行
                        return null;
                    default:
                        break;
                }

                // ユーザー権限チェック
                saveData = await CheckUserAccount(bookData, SAVE_SHARE);

                return saveData;
            }
        }

        /// <summary>
        /// ユーザー権限
        /// </summary>
        /// <param name="bookData">本棚アイテム情報</param>
        /// <param name="apiName">WebAPI名</param>
        /// <returns>レスポンス</returns>
        private static async Task<dynamic> CheckUserAccount(BookDataBase bookData, string apiName)
        {
            // roopEnd is set only by a BREAK status; every other way out of the loop is a break or
            // return statement.
            var roopEnd = false;
            var roopCount = 0;

            do
            {
                // The counter only numbers the log lines and does not limit the retries.
                YALog.AppLog.Instance.Trace($"●●●●ローカル保存アクセス権なし：ログイン {++roopCount}回目");
                // After a successful login the same endpoint is called again with the same
                // bookData.
                if (ShowLoginsDialog())
                {
                    // 保存データデータ確認API
                    var saveData = await CallSaveDataApi(apiName, bookData);
                    // A null response ends the loop and the method returns null.
                    if (saveData == null)
                    {
                        break;
                    }

                    // An expired session during a retry ends with the overtime logout and null,
                    // without CheckLoginResult.
                    if (saveData.FuncResult == FUNCRESULT_LOGOUT)
                    {
                        ShowOverTimeLogout();

                        return null;
                    }
                    // In a do-while, continue jumps to the while test. For CONTINUE and unknown
                    // codes roopEnd is still false, so the loop restarts at the login dialog and
                    // skips the delete dialog. For BREAK the test fails, the loop exits and null
                    // is returned.
                    switch (CheckStatus(saveData.Status))
                    {
                        case CONTINUE:  // 続行
                            continue;
                        case BREAK:     // ループ終了
                            roopEnd = true;
                            continue;
                        case RETURN:    // 返却
                            return saveData;
                        default:
                            continue;
                    }
                }

                // Reached only when login was cancelled. Agreeing to delete ends the loop with
                // null; declining logs the user out and shows the login dialog again. For example:
                // cancel login, decline delete (logout), cancel login, accept delete (data
                // removed), return null.
                if (ShowDeleteLocalDataDialog())
                {
                    break;
                }


            } while (!roopEnd);

            return null;
        }

        /// <summary>
        /// セッション切れ
        /// </summary>
        private static void CheckLoginResult()
        { 
            // resultFlag is set only just before a return, so the while test always sees false;
            // the loop can only end through one of the two returns.
            var resultFlag = false;
            var count = 0;

            do
            {
                // 共有保存データだと思われる
                YALog.AppLog.Instance.Trace($"●●●●ローカル保存セッション切れ：ログイン {++count}回目");

                // A successful login ends the method at once; cancelling moves on to the offer to
                // delete the local data.
                if (ShowLoginsDialog())
                {
                    // 続行
                    resultFlag = true;
                    return;
                }

                // ログインをしない場合、ローカの保存データを削除してデータ新規作成
                var msg = Resources.ID001_12;
                // Accepting deletes the local save data, saves the temp data and refreshes the
                // TempData album; declining repeats the login prompt.
                if (DialogController.Instance.ShowConfirmDialog(msg, ButtonType.OKCancel))
                {
                    UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
                    UserSettingsAccessor.Instance.SaveTempSaveData();
                    BookshelfController.Instance.Album_Updated(AlbumType.TempData);

                    // 続行
                    resultFlag = true;
                    return;
                }
            } while (!resultFlag);

        }

        /// <summary>
        /// ステータスチェック
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns>判定結果</returns>
        private static int CheckStatus(SaveResponseStatus status)
        {
            // Maps a response status to a loop code, showing the related dialogs along the way, so
            // callers act only on the returned code.
            switch (status)
            {
                case SaveResponseStatus.None:
                    // 該当するデータ無し。
                    return RETURN;
                case SaveResponseStatus.Deleted:
                    // 該当するデータ有り、ただし、削除されている（サーバー側に保存されたデータの有効期限切れ）
                    ShowTimeOverDialog();
                    return BREAK;
                case SaveResponseStatus.UnauthorizedUser:
                    // 該当するデータ有り、かつ、ユーザー削除済み
                    if (ShowUnauthorizedUserDialog())
                    {
                        return CONTINUE;    // 続行
                    }
                    return BREAK;           // データ確認へ
                case SaveResponseStatus.NoSaveData:
                    // データなし
                    return BREAK;   // データ確認へ
                // Any status not listed above, including values added to the enum later, is
                // treated as a connection failure and returned to the caller.
                default:
                    // (WebApiAccessor.RESULT_SUCCESS以外):接続失敗
                    ShowConnectionError();
                    return RETURN;      // 通信結果
            }
        }

        /// <summary>
        /// 接続失敗ダイアログ
        /// </summary>
        private static void ShowConnectionError()
        {
            // The dialog offers only Close, so its result is not used.
            var msg = Resources.ID000_03;
            DialogController.Instance.ShowConfirmDialog(msg, ButtonType.Close);
        }

        /// <summary>
        /// ログインダイアログ
        /// </summary>
        /// <returns>true:ログイン false:キャンセル</returns>
        private static bool ShowLoginsDialog()
        {
            // ログインダイアログ表示
            DialogController.Instance.ResetLoginDialog();
            // The wait wall is hidden before the modal login dialog opens, and the dialog's result
            // is returned unchanged.
            WaitWallController.Instance.HideWaitWall();
            if (DialogController.Instance.ShowLoginDialog(true))
            {
                // ログイン
                return true;    // ログイン後再度チェック
            }
            else
            {
                // キャンセル
                return false;
            }
        }

        /// <summary>
        /// 有効期限切れダイアログ
        /// </summary>
        /// <returns>常にtrue</returns>
        private static bool ShowTimeOverDialog()
        {
            // Logs, informs the user, then deletes the local save data and saves the temp data,
            // with no way for the user to cancel.
            YALog.AppLog.Instance.Info("●●●●ローカル保存データ削除：保存期限切れ");
            var msg = Resources.ID001_10;
            DialogController.Instance.ShowConfirmDialog(msg, ButtonType.Close);

            // ローカルの保存データと一時保存データを削除
            UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();

            // 一時保存データ削除
            UserSettingsAccessor.Instance.SaveTempSaveData();

            return true;
        }

        /// <summary>
        /// 該当したデータ有り、かつ、ユーザー削除済みダイアログ
        /// </summary>
        /// <returns>true:データ確認へ false:ローカルデータと一時保存データ削除し処理終了</returns>
        private static bool ShowUnauthorizedUserDialog()
        {
            WaitWallController.Instance.HideWaitWall();
            var msg = Resources.ID001_11;
            // Both true outcomes end with the user logged out: directly here, or inside
            // ShowDeleteLocalDataDialog when deletion is declined.
            if (DialogController.Instance.ShowConfirmDialog(msg, ButtonType.LoginContinue))
            {
                // ログアウト
                UserSettingsAccessor.Instance.DoLogout();
                return true;
            }
            else
            {
                // ShowDeleteLocalDataDialog returns true after deleting, which is inverted here to
                // false so CheckStatus returns BREAK.
                if (ShowDeleteLocalDataDialog())
                {
                    // キャンセルでローカルデータと一時保存データ削除
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 共有アルバム用、保存データの削除ダイアログ
        /// </summary>
        /// <returns>true:確認停止 false:データ確認へ</returns>
        private static bool ShowDeleteLocalDataDialog()
        {
            WaitWallController.Instance.HideWaitWall();
            var msg = Resources.ID001_12;
            // OK deletes the local save data and saves the temp data, then returns true; Cancel
            // logs the user out and returns false. Either way the user's settings change.
            if (DialogController.Instance.ShowConfirmDialog(msg, ButtonType.OKCancel))
            {
                YALog.AppLog.Instance.Info("●●●●ローカル保存データ削除：アクセス権なし");
                // ローカルデータと一時保存データ削除
                UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();

                // 一時保存データ削除
                UserSettingsAccessor.Instance.SaveTempSaveData();

                return true;
            }
            else
            {
                // ログアウト
                UserSettingsAccessor.Instance.DoLogout();

                return false;
            }
        }

        /// <summary>
        /// タイムオーバーログアウト
        /// </summary>
        private static void ShowOverTimeLogout()
        {
            // After the overtime logout the TempData album is refreshed.
            LoginHelper.OverTimeLogoutProcess();
            BookshelfController.Instance.Album_Updated(AlbumType.TempData);
        }

        /// <summary>
        /// 各保存データAPI実行
        /// </summary>
        /// <param name="apiName">WebAPI名</param>
        /// <param name="bookData">本棚アイテム情報</param>
        /// <returns>レスポンス</returns>
        private static async Task<dynamic> CallSaveDataApi(string apiName, BookDataBase bookData)
        {
            //ユーザー情報を取得
            var loginInfo = UserSettingsAccessor.Instance.Settings.UserInfo?.Login;

            // Dispatches on the endpoint constant. POST_SAVE, SAVE_CONVERT and any other string
            // reach the default branch and produce null.
            using (var accessor = new WebApiAccessor())
            {
                switch (apiName)
                {
                    case SAVE_COPY:     // 保存データコピーAPI
                        return await accessor.GetSaveDataCopyAsync(bookData);
                    case SAVE_CHECK:    // 保存データ確認API
                        return await accessor.GetSaveDataCheckAsync(bookData);
                    case SAVE_DELETE:   // 保存データ削除API
                        return await accessor.PostSaveDataListRemoveAsync(bookData);
                    case SAVE_SHARE:    // 共有アルバム用保存データAPI
                        // The share endpoint gets the login info, which may be null, plus only the
                        // SaveId from bookData.
                        return await accessor.GetSaveDataShareAsync(loginInfo, bookData.SaveId);
                    default:
                        break;
                }
                return null;
            }
        }
    }
}
