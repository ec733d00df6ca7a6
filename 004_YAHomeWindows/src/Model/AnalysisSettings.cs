/*
 * Settings types mapped to XML by XmlSerializer. Scalar values are stored as attributes, and an
 * attribute that is absent leaves the property initializer in place.
 */
using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    public class AnalysisSettings
    {
        /// <summary>
        /// Created up front so that settings without a RetrySettings element still get the default
        /// values.
        /// </summary>
        public RetrySettings RetrySettings { get; set; } = new RetrySettings();
    }

    public class HDDCapacitySetting
    {
        /// <summary>
        /// HDD空き容量の警告閾値
        /// </summary>
        [XmlAttribute("Warning")]
        public int WarningThreshold { get; set; }

        /// <summary>
        /// HDD空き容量のエラー閾値
        /// </summary>
        [XmlAttribute("Error")]
        public int ErrorThreshold { get; set; }
    }

    /// <summary>
    /// When its attributes are absent, the defaults are RetryCount 0, RetryIntervalSec 3 and
    /// TimeoutSec 60.
    /// </summary>
    public class RetrySettings
    {
        /// <summary>
        /// リトライ回数
        /// </summary>
        [XmlAttribute("RetryCount")]
        public int RetryCount { get; set; }

        /// <summary>
        /// リトライ間隔（秒）
        /// </summary>
        [XmlAttribute("RetryIntervalSec")]
        public int RetryIntervalSec { get; set; } = 3;

        /// <summary>
        /// タイムアウト時間（秒）
        /// </summary>
        [XmlAttribute("TimeoutSec")]
        public int TimeoutSec { get; set; } = 60;
    }

    //============================================================================

    /// <summary>
    /// 利用状況記録
    /// </summary>
    public class UsageRecord
    {
        public string UsageRecordList { get; set; } = string.Empty;
    }
}
