namespace YAHomeWindows.Model
{
    /// <summary>
    /// HTTP proxy settings. Port is kept as text and is not validated here.
    /// </summary>
    public class ProxyConfig
    {
        /// <summary>
        /// Proxy使用有無
        /// </summary>
        public bool? UseProxy { get; set; } = false;
        /// <summary>
        /// ホスト名
        /// </summary>
        public string Host { get; set; } = string.Empty;
        /// <summary>
        /// ポート番号
        /// </summary>
        public string Port { get; set; } = string.Empty;
    }
}
