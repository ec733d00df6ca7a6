/*
 * Server response carrying the application ID, which stays empty until set.
 */
namespace YAHomeWindows.Model.Response
{
    public class ApplicationIdResponse : WebApiResponseBase
    {
        public string ApplicationId { get; set; } = string.Empty;
    }
}
