/*
 * Keeps the user settings in memory and stores them in two XML files in the work folder: the main
 * settings file, and a temp file of the same type whose local save data fields take the place of
 * those in the main file when loading. Load must run before any other member, since they all
 * dereference Settings. Save writes only the main file. SaveTempSaveData writes or removes the
 * temp file depending on whether local save data exists, and Delete clears that data in memory and
 * on disk. Logout and cover choices are written to the main file at once.
 */
using System;
using System.IO;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// ユーザー設定ファイルと一時保存データファイルへのデータアクセスクラス
    /// </summary>
    public class UserSettingsAccessor
    {
        /// <summary>ユーザー設定ファイル名</summary>
        public const string USER_SETTINGS_FILE_NAME = "UserSettings.xml";

        /// <summary>一時保存データ（ローカル保存データ）ファイル名</summary>
        public const string TEMP_SAVE_DATA_FILE_NAME = "TempSaveData.xml";

        /// <summary>ユーザー設定データ保持クラスインスタンス</summary>
        private static UserSettingsAccessor mInstance = new UserSettingsAccessor();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private UserSettingsAccessor()
        {
        }

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static UserSettingsAccessor Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// ユーザー設定データプロパティ
        /// </summary>
        public UserSettings Settings { get; private set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// ファイルへの保存
        /// </summary>
        /// <returns>処理結果</returns>
        public bool Save()
        {
            // The whole object is written, local save data included, but Load never keeps the main
            // file's LocalSaveData: it is replaced from the temp file or set to null.
            return XmlUtil.Save<UserSettings>(GetSettingsFilePath(), Settings);
        }

        /// <summary>
        /// 一時保存データ（ローカル保存データ）の保存
        /// ローカル保存データが消去されている場合は一時保存ファイルを削除する
        /// </summary>
        public void SaveTempSaveData()
        {
            // The full settings object goes into the temp file, not just the save data fields;
            // Load reads back only nine of its fields.
            if (Settings.HasLocalSaveData)
            {
                XmlUtil.Save<UserSettings>(GetTempSaveDataFilePath(), Settings);
            }
            else
            {
                // Removing the file, rather than writing one with empty data, is how Load learns
                // that the local data was cleared.
                DeleteTempSaveDataFile();
            }
        }

        /// <summary>
        /// ファイルからの読出し
        /// </summary>
        /// <returns>一時保存ファイルのローカル保存データを使用した場合true</returns>
        public bool Load()
        {
            var path = GetSettingsFilePath();

            // ファイルが存在しない場合、問題なくパースできるように初期化
            if (!File.Exists(path))
            {
                // On a first run a default settings file is written, so the load below always
                // finds a file to read.
                XmlUtil.Save<UserSettings>(path, new UserSettings());
            }

            // A null load result throws, which is the same start-up rule the application settings
            // use.
            var loadResult = XmlUtil.Load<UserSettings>(path);
            Settings = loadResult ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");

            // ローカル保存データは一時保存ファイルの内容を使う（ファイルが無ければ消去済み）
            var tempPath = GetTempSaveDataFilePath();
            // A missing temp file is handled the same way as one that holds no local save data.
            var tempData = File.Exists(tempPath) ? XmlUtil.Load<UserSettings>(tempPath) : null;
            if (tempData != null && tempData.HasLocalSaveData)
            {
                // These nine fields move together, so the album, product, title, cover, date and
                // share state always match the save data they belong to.
                Settings.AlbumId = tempData.AlbumId;
                Settings.ProductId = tempData.ProductId;
                Settings.TutorialStatus = tempData.TutorialStatus;
                Settings.SaveId = tempData.SaveId;
                Settings.LocalSaveData = tempData.LocalSaveData;
                Settings.SaveDataTitle = tempData.SaveDataTitle;
                Settings.CoverImageId = tempData.CoverImageId;
                Settings.SaveDate = tempData.SaveDate;
                Settings.Share = tempData.Share;
            }
            else
            {
                // In this branch the main file's other fields, such as AlbumId, are kept, and only
                // LocalSaveData is dropped.
                Settings.LocalSaveData = null;
            }

            // The result is read after the merge, so it reflects what came from the temp file.
            return Settings.HasLocalSaveData;
        }

        /// <summary>
        /// ローカル保存データの削除（一時保存ファイルも削除する）
        /// </summary>
        public void Delete()
        {
            // The in-memory data is cleared first. The file removal that follows logs its own
            // errors and does not throw. The main file stays unchanged until the next Save.
            Settings.DeleteLocalSaveData();
            DeleteTempSaveDataFile();
        }

        /// <summary>
        /// ログアウトしてユーザー設定を保存する
        /// </summary>
        public void DoLogout()
        {
            Settings.UserInfo.DoLogout();
            // The logged-out state is written to the main file at once rather than waiting for a
            // later Save.
            Save();
        }

        /// <summary>
        /// TOPで選んだ表紙を保存し、表紙選択画面をスキップさせる
        /// </summary>
        /// <param name="categoryId">カテゴリID</param>
        /// <param name="coverImageId">表紙画像ID</param>
        public void UpdateCoverSelectPageData(string categoryId, string coverImageId)
        {
            // IsSkipped together with the chosen IDs is what lets the cover select page be
            // skipped; the coverImageId argument is stored as DesignId.
            Settings.CoverSelectPage.IsSkipped = true;
            Settings.CoverSelectPage.CategoryId = categoryId;
            Settings.CoverSelectPage.DesignId = coverImageId;
            Save();
        }

        /// <summary>
        /// ユーザー設定ファイルパス取得
        /// </summary>
        /// <returns>ユーザー設定ファイルパス</returns>
        public string GetSettingsFilePath()
        {
            // Both files sit side by side in the work folder and differ only by name.
            return Path.Combine(PathUtil.GetWorkFolderPath(), USER_SETTINGS_FILE_NAME);
        }

        /// <summary>
        /// 一時保存データファイルパス取得
        /// </summary>
        /// <returns>一時保存データファイルパス</returns>
        public string GetTempSaveDataFilePath()
        {
            return Path.Combine(PathUtil.GetWorkFolderPath(), TEMP_SAVE_DATA_FILE_NAME);
        }

        #endregion メソッド

        #region プライベートメソッド

        /// <summary>
        /// 一時保存ファイルの削除
        /// </summary>
        private void DeleteTempSaveDataFile()
        {
            // Any failure, for example a file held open elsewhere, is logged and swallowed so that
            // SaveTempSaveData and Delete carry on.
            try
            {
                var path = GetTempSaveDataFilePath();
                if (File.Exists(path))
                {
                    File.Delete(path);
                    YALog.AppLog.Instance.Trace(path + " を削除しました");
                }
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }
        }

        #endregion プライベートメソッド
    }
}
