using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Cart delete result, mapped from the JSON key Result.
    /// </summary>
    public class CartDeleteResponse : WebApiResponseBase
    {
        [JsonProperty("Result")]
        public bool DeleteResult { get; set; }
    }
}
