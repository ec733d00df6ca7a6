/*
 * Top page external link config. SetData fills Data from a JSON array and sets IsInitialized only
 * when parsing succeeds; otherwise it logs and returns false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace YAHomeWindows.RemoteConfig
{
    public class TopExternalLinkList:RemoteConfigBaseData
    {
        public override bool SetData(string jsonString)
        {
            bool returnValue = false;
            try
            {
                // A JSON literal null yields a null Data and still returns true.
                Data = JsonConvert.DeserializeObject<List<TopExternalLinkListData>>(jsonString);
                IsInitialized = true;
                returnValue = true;
            }
            catch(Exception e)
            {
                YALog.AppLog.Instance.OutputLogError("SetData - exception error occurred. \n" + e.ToString());
            }

            return returnValue;
        }

        public List<TopExternalLinkListData> Data { get; set; } = new List<TopExternalLinkListData>();
    }
}
