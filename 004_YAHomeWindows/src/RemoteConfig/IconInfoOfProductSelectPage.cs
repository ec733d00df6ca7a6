/*
 * Remote config for the product selection page icons. SetData replaces Data with the parsed JSON
 * array and sets IsInitialized. A parse error is logged and returns false without touching either.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using YALog;

namespace YAHomeWindows.RemoteConfig
{
    /// <summary>
    /// 商品選択画面のアイコン情報
    /// </summary>
    public class IconInfoOfProductSelectPage : RemoteConfigBaseData
    {
        public override bool SetData(string jsonString)
        {
            bool returnValue = false;
            try
            {
                // A JSON literal null sets Data to null while still reporting success.
                Data = JsonConvert.DeserializeObject<List<IconInfoOfProductSelectPageData>>(jsonString);
                IsInitialized = true;
                returnValue = true;
            }
            catch (Exception e)
            {
                AppLog.Instance.OutputLogError("SetData - exception error occurred. \n" + e.ToString());
            }

            return returnValue;
        }
        public List<IconInfoOfProductSelectPageData> Data { get; set; } = new List<IconInfoOfProductSelectPageData>();
    }
}
