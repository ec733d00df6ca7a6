/*
 * Carries the application version, read from the JSON key "Win" and defaulting to "0.0.0".
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model
{
    public class ApplicationVersionInfo
    {
        /// <summary>
        /// Applicationバージョン
        /// </summary>
        [JsonProperty("Win")]
        public string Version { get; set; } = "0.0.0";
    }
}
