/*
 * A type and URL pair mapped to the JSON keys "type" and "url". Both strings default to empty.
 */
using Newtonsoft.Json;

namespace YAHomeWindows.Model
{
    public class UrlItem
    {
        [JsonProperty("type")]
        public string Type { get; set; } = string.Empty;

        [JsonProperty("url")]
        public string Url { get; set; } = string.Empty;
    }
}
