/*
 * Server response with the list of saved books. ToString puts each SaveData's log text on its own
 * line.
 */
using System;
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataListResponse : WebApiResponseBase
    {
        public List<SaveData> SaveDataList { get; set; }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, SaveDataList);
        }
    }
}
