/*
 * Groups device photo entries under one application id. The list starts empty, so callers can add
 * to it without a null check.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model
{
    public class ApplicationDevicePhoto
    {
        public string ApplicationId { get; set; } = string.Empty;
        public List<DevicePhotoData> DevicePhotoList { get; set; } = new List<DevicePhotoData>();
    }
}
