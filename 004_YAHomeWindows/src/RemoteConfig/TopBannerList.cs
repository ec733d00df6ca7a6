/*
 * Top page banner config. SetData deserializes a JSON array into Data and sets IsInitialized only
 * on success. Failures are logged, return false and keep the old list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Newtonsoft.Json;
using YAHomeWindows.Utility;
using YALog;

namespace YAHomeWindows.RemoteConfig
{
    public class TopBannerList : RemoteConfigBaseData
    {
        public override bool SetData(string jsonString)
        {
            bool returnValue = false;
            try
            {
                // A JSON literal null sets Data to null while still returning true.
                Data = JsonConvert.DeserializeObject<List<TopBannerListData>>(jsonString);
                IsInitialized = true;
                returnValue = true;
            }
            catch (Exception e)
            {
                AppLog.Instance.OutputLogError("SetData - exception error occurred. \n" + e.ToString());
            }

            return returnValue;
        }

        public List<TopBannerListData> Data { get; set; } = new List<TopBannerListData>();
    }
}
