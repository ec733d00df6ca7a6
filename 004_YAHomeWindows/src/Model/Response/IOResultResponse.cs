/*
 * Web API response that lists the photo IDs adopted by photo organization.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// 画像整理レスポンスクラス
    /// </summary>
    public class IOResultResponse : WebApiResponseBase
    {
        #region プロパティ

        /// <summary>
        /// 採用画像一覧
        /// </summary>
        public List<PhotoIdItem> PhotoIdList { get; set; }

        #endregion

        /// <summary>
        /// Joins each item's ToString with newlines. A null PhotoIdList makes string.Join throw
        /// ArgumentNullException.
        /// </summary>
        public override string ToString()
        {
            return string.Join(System.Environment.NewLine, PhotoIdList);
        }
    }
}
