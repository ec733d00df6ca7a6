using Newtonsoft.Json;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// Cart delete result. Result keeps the inherited result code; the flag comes from DeleteResult.
    /// </summary>
    public class CartDeleteResponse : WebApiResponseBase
    {
        public bool DeleteResult { get; set; }
    }
}
