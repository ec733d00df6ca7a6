/*
 * Remote config for the cover selection page icons. SetData parses a JSON array into Data and
 * marks the object initialized. On a parse error it logs and returns false, leaving the previous
 * Data and IsInitialized unchanged.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using YALog;

namespace YAHomeWindows.RemoteConfig
{
    /// <summary>
    /// カバー選択画面のアイコン情報
    /// </summary>
    public class IconInfoOfCoverSelectPage : RemoteConfigBaseData
    {
        public override bool SetData(string jsonString)
        {
            bool returnValue = false;
            try
            {
                // A JSON literal null sets Data to null while still returning true.
                Data = JsonConvert.DeserializeObject<List<IconInfoOfCoverSelectPageData>>(jsonString);
                IsInitialized = true;
                returnValue = true;
            }
            catch (Exception e)
            {
                AppLog.Instance.OutputLogError("SetData - exception error occurred. \n" + e.ToString());
            }

            return returnValue;
        }
        public List<IconInfoOfCoverSelectPageData> Data { get; set; } = new List<IconInfoOfCoverSelectPageData>();
    }
}
