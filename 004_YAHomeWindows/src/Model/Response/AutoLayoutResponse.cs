/*
 * Web API response that carries the photo ID list returned for automatic layout.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class AutoLayoutResponse : WebApiResponseBase
    {
        #region プロパティ

        public List<PhotoIdItem> PhotoIdList { get; set; }

        #endregion
    }
}
