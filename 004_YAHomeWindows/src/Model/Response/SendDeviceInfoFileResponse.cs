/*
 * Server response naming the device information file that was sent.
 */
namespace YAHomeWindows.Model.Response
{
    public class SendDeviceInfoFileResponse : WebApiResponseBase
    {
        public string FileName { get; set; }
    }
}
