/*
 * Holds the photo log entries under the JSON key Images. The list starts empty rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace YAHomeWindows.Model.LogData
{
    /// <summary> 写真情報ログクラス </summary>
    public class PhotoInfoLogData
    {
        [JsonProperty("Images")]
        public List<PhotoLogData> PhotoLogDataList { get; set; } = new List<PhotoLogData>();
    }
}
