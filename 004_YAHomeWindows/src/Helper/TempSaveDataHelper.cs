/*
 * Saves the user's current work to the server as temporary data, reads it back, and deletes it.
 * Saving tries the API a few times, then asks through the static OnRetryDialog event whether to
 * start over. Reading does the same after one failed call. The user settings singleton is the
 * shared state: a successful save clears the local copy and records the new save id, and a
 * successful delete clears it as well.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model;
using YALog;
using YAHomeWindows.Common;

namespace YAHomeWindows.Helper
{
    public class TempSaveDataHelper
    {
        /// <summary>
        /// Handlers return true to retry; with no subscriber both paths treat it as cancel.
        /// </summary>
        public delegate bool RetryDialogEventHandler();
        /// <summary>
        /// Static, so one subscriber serves every caller. With several handlers the invocation
        /// returns the last one's answer.
        /// </summary>
        public static event RetryDialogEventHandler OnRetryDialog;

        private static readonly int _AutoRetryCount = 3;
        /// <summary>
        /// Tries the save up to _AutoRetryCount times; a Deleted status returns at once, and after
        /// that the error dialog runs and, if the user retries, the whole cycle starts again.
        /// </summary>
        public static async Task<SaveResponseStatus> SaveTempDataAsync()
        {
            int tryCount = 0;
            bool saveResult = false;

            // Read before the loop; after DeleteLocalSaveData the value from this point is written
            // back, so the album id is the one held when the save began.
            string albumId = UserSettingsAccessor.Instance.Settings.AlbumId;

            while (!saveResult && tryCount < _AutoRetryCount)
            {
                tryCount++;

                SaveDataResponse response = await TempSaveDataHelper.CallTempSaveApi();
                if (response != null)
                {
                    // Success needs SaveResult true and a non-empty SaveId; anything else counts
                    // as a failed attempt.
                    if (response.SaveResult && !string.IsNullOrEmpty(response.SaveId))
                    {
                        UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
                        UserSettingsAccessor.Instance.SaveTempSaveData();

                        if (!string.IsNullOrEmpty(albumId))
                        {
                            UserSettingsAccessor.Instance.Settings.SaveId = response.SaveId;
                            UserSettingsAccessor.Instance.Settings.AlbumId = albumId;
                        }
                        // Persists the new save id and album id together with the cleared local
                        // data.
                        UserSettingsAccessor.Instance.Save();

                        saveResult = true;
                        return SaveResponseStatus.None;
                    }
                    else
                    {
                        switch (response.Status)
                        {
                            // NoSaveData and any other status fall through to another attempt, just
                            // like a null response.
                            case SaveResponseStatus.NoSaveData:
                                break;
                            case SaveResponseStatus.Deleted:
                                return SaveResponseStatus.Deleted;
                            default:
                                break;
                        }
                    }
                }
            }

            // After three failed attempts tryCount is 3, so the log shows the full count.
            AppLog.Instance.Error($"●●●●一時保存化に失敗しました: リトライ回数 {tryCount}");

            // Repeats while the user answers retry; a cancel gives Fail.
            return await TempSaveDataHelper.ShowSaveTempDataErrorAndRetryDialog();
        }

        /// <summary>
        /// The accessor is disposed only after the awaited call finishes, because the await sits
        /// inside the using block.
        /// </summary>
        public static async Task<SaveDataResponse> CallTempSaveApi()
        {
            using (WebApiAccessor accessor = new WebApiAccessor())
            {
                UserSettings settings = UserSettingsAccessor.Instance.Settings;

                return await accessor.PostTempSaveDataAsync(settings);
            }
        }

        public static async Task<SaveResponseStatus> ShowSaveTempDataErrorAndRetryDialog()
        {
            bool? result = TempSaveDataHelper.OnRetryDialog?.Invoke();
            if (result.GetValueOrDefault())
            {
                // Each retry starts a new cycle of three attempts and adds one level of nesting to
                // the await chain.
                return await TempSaveDataHelper.SaveTempDataAsync();
            }
            else
            {
                AppLog.Instance.Error("●●●●一時保存化リトライ: キャンセル");
                return SaveResponseStatus.Fail;
            }
        }

        /// <summary>
        /// Null stands for no saved data, a cancelled retry and a caught exception alike; a
        /// non-null result always carries a SaveId.
        /// </summary>
        public static async Task<SaveData> GetTempSaveDataAsync()
        {
            try
            {
                TemporarilySaveDataTopResponse response = await CallGetTempSaveApi();
                // Any non-zero Result counts as failure and goes to the retry dialog.
                if (response.Result != 0)
                {
                    // Awaited inside the try, so exceptions from retried calls are also caught
                    // below and give null.
                    return await TempSaveDataHelper.GetTempSaveDataErrorAndRetryDialog();
                }

                if (response.TemporarilySaveDataItem == null || string.IsNullOrEmpty(response.TemporarilySaveDataItem.SaveId))
                {
                    AppLog.Instance.Trace("○○○○一時保存データなし");
                    return null;
                }

                SaveData data = new SaveData()
                {
                    AlbumId = response.TemporarilySaveDataItem.AlbumId,
                    CreateDate = response.TemporarilySaveDataItem.CreateDate,
                    ExpireDate = response.TemporarilySaveDataItem.ExpireDate,
                    ProductId = response.TemporarilySaveDataItem.ProductId,
                    ThumbnailUrl = response.TemporarilySaveDataItem.CoverThumbnailUrl,
                    SaveId = response.TemporarilySaveDataItem.SaveId,
                    Title = response.TemporarilySaveDataItem.Title
                };

                return data;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error("●●●●一時保存データ取得失敗: " + ex.ToString());
                return null;
            }
        }

        public static async Task<TemporarilySaveDataTopResponse> CallGetTempSaveApi()
        {
            using (WebApiAccessor accessor = new WebApiAccessor())
            {
                return await accessor.GetTempSaveDataAsync();
            }
        }

        public static async Task<SaveData> GetTempSaveDataErrorAndRetryDialog()
        {
            bool? result = TempSaveDataHelper.OnRetryDialog?.Invoke();
            if (result.GetValueOrDefault())
            {
                return await TempSaveDataHelper.GetTempSaveDataAsync();
            }
            else
            {
                AppLog.Instance.Error("●●●●一時保存データ取得リトライ: キャンセル");
                return null;
            }
        }

        /// <summary>
        /// Deletes the server copy named by the stored SaveId. On success the local copy is cleared
        /// and true returned; otherwise the local data stays and false is returned.
        /// </summary>
        public static async Task<bool> CallDeleteTempSaveApiAsync()
        {
            using (WebApiAccessor accessor = new WebApiAccessor())
            {
                UserSettings userSettings = UserSettingsAccessor.Instance.Settings;
                BookDataBase paramBookDB = new BookDataBase { SaveId = userSettings.SaveId };

                SaveDataListRemoveResponse response = await accessor.PostTempSaveDataRemoveAsync(paramBookDB);
                // A Deleted status means the server no longer has the data, so it counts as
                // success just like FuncResult 0.
                if (response.FuncResult == 0 || response.Status == SaveResponseStatus.Deleted)
                {
                    UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
                    UserSettingsAccessor.Instance.SaveTempSaveData();

                    return true;
                }

                return false;
            }
        }

    }
}
