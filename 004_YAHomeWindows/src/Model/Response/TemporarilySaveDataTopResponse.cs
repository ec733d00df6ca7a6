/*
 * Server response carrying one temporarily saved data item.
 */
namespace YAHomeWindows.Model.Response
{
    public class TemporarilySaveDataTopResponse : WebApiResponseBase
    {
        public TemporarilySaveDataItem TemporarilySaveDataItem { get; set; }
    }
}
