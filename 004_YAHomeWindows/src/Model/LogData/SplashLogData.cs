/*
 * Startup log record of system and application details, serialized with Newtonsoft.Json.
 * IsAdministrator and IsUac are written as Administrator and Uac, and the other properties keep
 * their names. ServiceType and ServiceId start with preset values, while Drives stays null until
 * it is assigned.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace YAHomeWindows.Model.LogData
{
    /// <summary> 開始ログクラス </summary>
    public class SplashLogData
    {
        public string OS { get; set; }
        public ulong TotalPhysicalMemory { get; set; }
        public string CPU { get; set; }
        public List<Drive> Drives { get; set; }
        public string Model { get; set; }
        public string Carrier { get; set; }
        [JsonProperty("Administrator")]
        public bool IsAdministrator { get; set; }
        [JsonProperty("Uac")]
        public bool IsUac { get; set; }
        public string SoftwareVersion { get; set; }
        /// <summary> 最終更新日(日付文字列) </summary>
        public string LastUpdate { get; set; }
        public string Country { get; set; }

        /// <summary> サービスタイプ </summary>
        public int ServiceType { get; set; } = 1;

        /// <summary> サービスID </summary>
        public string ServiceId { get; set; } = "F3";
    }
}
