/*
 * One banner entry: image URL, redirect URL and a cover list. The list starts empty, and
 * BannerItem uses its count to choose the banner type.
 */
using System.Collections.Generic;

namespace YAHomeWindows.RemoteConfig
{
    public class TopBannerListData
    {
        // バナー画像URL
        public string ImageUrl { get; set; } = string.Empty;
        // リダイレクトURL
        public string RedirectUrl { get; set; } = string.Empty;
        // カバー選択画像表示内容情報
        public List<BannerIconCoverListData> CoverList { get; set; } = new List<BannerIconCoverListData>();
    }
}
