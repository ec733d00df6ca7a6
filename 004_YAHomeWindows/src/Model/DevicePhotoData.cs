/*
 * Wraps a single device photo id string.
 */
namespace YAHomeWindows.Model
{
    public class DevicePhotoData
    {
        public string DevicePhotoId { get; set; }
    }
}
