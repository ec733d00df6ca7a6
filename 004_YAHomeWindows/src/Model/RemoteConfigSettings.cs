namespace YAHomeWindows.Model
{
    /// <summary>
    /// Remote configuration fetch settings: retries, an async timeout of 5 seconds, an auto-update
    /// interval of 12 hours, and a comma separator for list values.
    /// </summary>
    public class RemoteConfigSettings
    {
        /// <summary>
        /// リトライ設定
        /// </summary>
        public RetrySettings RetrySettings { get; set; } = new RetrySettings();

        /// <summary>
        /// 非同期タイムアウト秒
        /// </summary>
        public int AsyncTimeoutSec { get; set; } = 5;

        /// <summary>
        /// 自動更新時間
        /// </summary>
        public int AutoUpdateHour { get; set; } = 12;

        /// <summary>
        /// 設定値区切り文字
        /// </summary>
        public string Separator { get; set; } = ",";
    }
}
