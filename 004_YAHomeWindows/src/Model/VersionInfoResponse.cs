/*
 * Server version response, in which the JSON "App" object holds the application version and "IO"
 * holds the template version. Both default to "0.0.0".
 */
using Newtonsoft.Json;
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.Model
{
    public class VersionInfoResponse : WebApiResponseBase
    {
        [JsonProperty("App")]
        public ApplicationVersionInfo Application { get; set; } = new ApplicationVersionInfo();

        [JsonProperty("IO")]
        public string IOTemplateVersion { get; set; } = "0.0.0";
    }
}
