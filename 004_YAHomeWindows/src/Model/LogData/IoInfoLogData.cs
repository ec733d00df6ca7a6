/*
 * Log record for automatic photo organization, serialized with Newtonsoft.Json. From, To, PageSize
 * and UserSelectedPhotoCount are written under the JSON names in their attributes, and the other
 * properties under their own names.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model.LogData
{
    /// <summary> 画像自動整理ログクラス </summary>
    public class IoInfoLogData
    {
        [JsonProperty("from")]
        public string From { get; set; }

        [JsonProperty("to")]
        public string To { get; set; }

        public string AutoSelectMode { get; set; }

        [JsonProperty("Size")]
        public string PageSize { get; set; }

        public int PageNumber { get; set; }

        [JsonProperty("CountUserSelectedPhoto")]
        public int UserSelectedPhotoCount { get; set; }
    }
}
