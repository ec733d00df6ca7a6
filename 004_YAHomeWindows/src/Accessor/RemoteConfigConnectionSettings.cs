using System.Xml.Serialization;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// RemoteConfig接続設定の定義
    /// </summary>
    public class RemoteConfigConnectionSettings
    {
        /// <summary>
        /// ApiKey
        /// </summary>
        [XmlElement("ApiKey")]
        public string ApiKey { get; set; } = string.Empty;

        /// <summary>
        /// AuthDomain
        /// </summary>
        [XmlElement("AuthDomain")]
        public string AuthDomain { get; set; } = string.Empty;

        /// <summary>
        /// DatabaseURL
        /// </summary>
        [XmlElement("DatabaseURL")]
        public string DatabaseURL { get; set; } = string.Empty;

        /// <summary>
        /// ProjectId
        /// </summary>
        [XmlElement("ProjectId")]
        public string ProjectId { get; set; } = string.Empty;

        /// <summary>
        /// StorageBucket
        /// </summary>
        [XmlElement("StorageBucket")]
        public string StorageBucket { get; set; } = string.Empty;

        /// <summary>
        /// MessagingSenderId
        /// </summary>
        [XmlElement("MessagingSenderId")]
        public string MessagingSenderId { get; set; } = string.Empty;

        /// <summary>
        /// AppId
        /// </summary>
        [XmlElement("AppId")]
        public string AppId { get; set; } = string.Empty;

        /// <summary>
        /// MeasurementId
        /// </summary>
        [XmlElement("MeasurementId")]
        public string MeasurementId { get; set; } = string.Empty;
    }
}
