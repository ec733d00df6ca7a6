/*
 * Wraps the retry settings used for HTTP communication, created with defaults.
 */
namespace YAHomeWindows.Model
{
    public class HttpCommSettings
    {
        /// <summary>
        /// リトライ設定
        /// </summary>
        public RetrySettings RetrySettings { get; set; } = new RetrySettings();
    }
}
