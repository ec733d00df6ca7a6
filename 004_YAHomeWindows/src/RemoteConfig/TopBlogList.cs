/*
 * Top page blog config. SetData parses a JSON array into Data and flags initialization. A parse
 * error is logged and leaves both the old list and the old flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace YAHomeWindows.RemoteConfig
{
    public class TopBlogList : RemoteConfigBaseData
    {
        public override bool SetData(string jsonString)
        {
            bool returnValue = false;
            try
            {
                // A JSON literal null yields a null Data and still returns true.
                Data = JsonConvert.DeserializeObject<List<TopBlogListData>>(jsonString);
                IsInitialized = true;
                returnValue = true;
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.OutputLogError("SetData - exception error occurred. \n" + e.ToString());
            }

            return returnValue;
        }

        public List<TopBlogListData> Data { get; set; } = new List<TopBlogListData>();
    }
}
