/*
 * Server response for the initial information, starting as an empty InitialInfoItem.
 */
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.Model
{
    public class InitialInfoResponse : WebApiResponseBase
    {
        public InitialInfoItem InitialInfo { get; set; } = new InitialInfoItem();
    }
}
