/*
 * Server response for a shared album check, carrying the application, album and save IDs plus the
 * device photos. It can turn those device photos into combined photo IDs.
 */
using System;
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class CheckAlbumUploadedPhotoShareResponse : WebApiResponseBase
    {
        /// <summary>
        /// アプリケーションID
        /// </summary>
        public string ApplicationId { get; set; } = string.Empty;

        /// <summary>
        /// アルバムID
        /// </summary>
        public string AlbumId { get; set; } = string.Empty;

        /// <summary>
        /// 下書保存ID
        /// </summary>
        public string SaveId { get; set; } = string.Empty;
        public List<CheckResultItem> DevicePhotoList { get; set; }

        public List<PhotoIdItem> GetPhotoIdItemList()
        {
            List<PhotoIdItem> photoIdList = new List<PhotoIdItem>();
            foreach (CheckResultItem checkResultItem in DevicePhotoList)
            {
                // Builds "ApplicationId_DevicePhotoId", the form that PhotoIdItem.GetDevicePhotoId
                // splits back. DevicePhotoList has no default, so it must be set before this loop
                // runs.
                string id = ApplicationId + "_" + checkResultItem.DevicePhotoId;
                photoIdList.Add(new PhotoIdItem() { PhotoId = id });
            }
            return photoIdList;
        }
    }
}
