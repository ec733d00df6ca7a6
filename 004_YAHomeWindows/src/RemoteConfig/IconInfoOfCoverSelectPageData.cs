/*
 * JSON shapes for the cover selection icons: each category carries its own icon URL and a list of
 * covers, each with a design id and an icon URL. Lists start empty so a missing array does not
 * leave them null.
 */
using System.Collections.Generic;

namespace YAHomeWindows.RemoteConfig
{
    public class IconInfoOfCoverSelectPageData
    {
        // カテゴリID
        public string CategoryId { get; set; } = string.Empty;
        // カテゴリ名
        public string CategoryName { get; set; } = string.Empty;
        // アイコンURL
        public string IconUrl { get; set; } = string.Empty;
        // カバー情報リスト
        public List<IconCoverListData> IconCoverList { get; set; } = new List<IconCoverListData>();
    }

    public class IconCoverListData
    {
        // デジデザ商品コード
        public string DesignId { get; set; } = string.Empty;
        // アイコンURL
        public string IconUrl { get; set; } = string.Empty;
    }

}
