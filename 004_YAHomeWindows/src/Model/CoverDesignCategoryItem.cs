/*
 * Groups cover designs under one category: an ID, a display name and the list of designs received
 * from the server.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace YAHomeWindows.Model
{
    public class CoverDesignCategoryItem
    {
        /// <summary>
        /// カテゴリID
        /// </summary>
        public string DesignCategoryId { get; set; } = string.Empty;
        /// <summary>
        /// カテゴリ名称
        /// </summary>
        public string DesignCategoryName { get; set; } = string.Empty;
        /// <summary>
        /// デザイン情報
        /// </summary>
        public List<DesignIdItem> DesignIdList { get; set; } = new List<DesignIdItem>();

        /// <summary>
        /// The attribute still applies to IconInfo, so the icon is kept out of JSON and starts as
        /// an empty IconInfo.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// アイコン情報
        /// </summary>
        public IconInfo IconInfo { get; set; } = new IconInfo();
    }
}
