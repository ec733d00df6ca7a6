namespace YAHomeWindows.Model
{
    /// <summary>
    /// 設定クラス
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// アクセス時のパラメータ一覧
        /// </summary>
        public SystemInfo SystemInfo { get; set; } = new SystemInfo();
    }
}
