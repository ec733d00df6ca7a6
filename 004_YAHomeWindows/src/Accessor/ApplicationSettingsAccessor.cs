/*
 * Holds the application settings in one shared instance, loaded from an XML file in the
 * executable's folder. Load must run before anything reads Settings, which stays null until then;
 * the web API accessor reads it in its constructor and in every request.
 */
using System;
using System.IO;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// アプリケーション設定ファイルへのデータアクセスクラス
    /// </summary>
    public class ApplicationSettingsAccessor
    {
        /// <summary>設定ファイル名</summary>
        public const string APPLICATION_SETTINGS_FILE_NAME = "ApplicationSettings.xml";

        /// <summary>設定データ保持クラスインスタンス</summary>
        private static ApplicationSettingsAccessor mInstance = new ApplicationSettingsAccessor();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ApplicationSettingsAccessor()
        {
        }

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static ApplicationSettingsAccessor Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 設定データプロパティ
        /// </summary>
        public ApplicationSettings Settings { get; private set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// ファイルからの読出し
        /// </summary>
        public void Load()
        {
            // The path comes from the application domain's base directory, so the result does not
            // depend on the current working directory.
            var loadResult = XmlUtil.Load<ApplicationSettings>(GetSettingsFilePath());

            // 設定ファイルはアプリに同梱されるため、読めない場合は起動失敗とする
            Settings = loadResult ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");
        }

        #endregion メソッド

        #region プライベートメソッド

        /// <summary>
        /// 設定ファイルパス取得（実行ファイルと同じフォルダ）
        /// </summary>
        /// <returns>設定ファイルパス</returns>
        private string GetSettingsFilePath()
        {
            // BaseDirectory is the folder of the running application; a base of C:\App\ gives
            // C:\App\ApplicationSettings.xml.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, APPLICATION_SETTINGS_FILE_NAME);
        }

        #endregion プライベートメソッド
    }
}
