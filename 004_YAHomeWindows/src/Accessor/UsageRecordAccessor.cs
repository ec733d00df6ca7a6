/*
 * Tracks which Windows user names have used the app, stored as one comma-separated string in an
 * XML file in the public work folder. Load must succeed before CheckUsageRecord or AddUsageRecord,
 * since both read Settings. AddUsageRecord appends the current user and saves at once, while
 * CheckUsageRecord tests whether the current user is already listed.
 */
using System;
using System.IO;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// UsageRecordファイルへのデータアクセスクラス
    /// </summary>
    public class UsageRecordAccessor
    {
        /// <summary>UsageRecordファイル名</summary>
        public const string USAGE_RECORD_FILE_NAME = "UsageRecord.xml";

        /// <summary>UsageRecordデータ保持クラスインスタンス</summary>
        private static UsageRecordAccessor mInstance = new UsageRecordAccessor();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private UsageRecordAccessor()
        {
        }

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static UsageRecordAccessor Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// UsageRecord設定データプロパティ
        /// </summary>
        public UsageRecord Settings { get; private set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 利用実績に現在のユーザーが記録されているか確認処理
        /// </summary>
        /// <returns>処理結果</returns>
        public bool CheckUsageRecord()
        {
            // Matching is exact and case-sensitive per entry: "userA,userB" splits into two names,
            // and an empty list splits into one empty entry, which matches no non-empty user name.
            string[] userNameArray = Settings.UsageRecordList.Split(',');

            bool usedUserCheck = Array.Exists(userNameArray, element => element == Environment.UserName);

            return usedUserCheck;
        }

        /// <summary>
        /// ユーザー記載処理
        /// </summary>
        public void AddUsageRecord()
        {
            // The comma goes in only when something is already stored, so the first name has no
            // leading comma.
            if (0 < Settings.UsageRecordList.Length)
            {
                Settings.UsageRecordList = Settings.UsageRecordList.Insert(Settings.UsageRecordList.Length, ",");
            }

            // Inserting at Length appends: "userA" becomes "userA,userB" for user userB. Nothing
            // here checks for an existing entry, so a repeated call adds the name again.
            Settings.UsageRecordList = Settings.UsageRecordList.Insert(Settings.UsageRecordList.Length, Environment.UserName);

            this.Save();
        }

        /// <summary>
        /// ファイルへの保存
        /// </summary>
        /// <returns>処理結果</returns>
        public bool Save()
        {
            var ret = false;

            try
            {
                XmlUtil.Save<UsageRecord>(GetSettingsFilePath(), Settings);
                ret = true;
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }

            return ret;
        }

        /// <summary>
        /// ファイルからの読出し
        /// </summary>
        public void Load()
        {
            // Unlike DesignDataAccessor.Load, no empty file is written beforehand; a null result
            // throws and leaves Settings unchanged.
            var loadResult = XmlUtil.Load<UsageRecord>(GetSettingsFilePath());

            Settings = loadResult ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");
        }

        #endregion メソッド

        #region プライベートメソッド

        /// <summary>
        /// UsageRecordファイルパス取得
        /// </summary>
        /// <returns>UsageRecordファイルパス</returns>
        private string GetSettingsFilePath()
        {
            return Path.Combine(new string[] { PathUtil.GetPublicWorkFolderPath(), USAGE_RECORD_FILE_NAME });
        }

        #endregion プライベートメソッド
    }
}
