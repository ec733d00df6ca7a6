/*
 * Server response with no fields beyond those of WebApiResponseBase.
 */
namespace YAHomeWindows.Model.Response
{
    public class HalfCoverThumbnailResponse : WebApiResponseBase
    {
    }
}
