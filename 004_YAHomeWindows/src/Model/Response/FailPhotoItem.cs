/*
 * Lists the device photos that failed for one application.
 */
using System;
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class FailPhotoItem
    {
        /// <summary>
        /// アプリケーションID
        /// </summary>
        public string ApplicationId { get; set; }

        /// <summary>
        /// 端末写真ID
        /// </summary>
        public List<DevicePhotoIdItem> DevicePhotoIdList { get; set; }

        public override string ToString()
        {
            // Writes each item's "DevicePhotoId: value" text on its own line. The list must be
            // non-null.
            return string.Join(Environment.NewLine, DevicePhotoIdList);
        }
    }
}
