using YAHomeWindows.Model;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// ユーザー設定へのデータアクセスクラス
    /// </summary>
    /// <remarks>
    /// Interim minimum (Instance and Settings only) so the Web API client builds; the full
    /// accessor with its file handling replaces this file.
    /// </remarks>
    public class UserSettingsAccessor
    {
        /// <summary>ユーザー設定データ保持クラスインスタンス</summary>
        private static UserSettingsAccessor mInstance = new UserSettingsAccessor();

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
        public UserSettings Settings { get; private set; } = new UserSettings();
    }
}
