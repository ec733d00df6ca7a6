/*
 * One cover entry of a banner, with a category id, a cover image id and an icon URL. Each defaults
 * to empty.
 */
namespace YAHomeWindows.RemoteConfig
{
    public class BannerIconCoverListData
    {
        // カテゴリーコード
        public string CategoryId { get; set; } = string.Empty;
        // A写用 デジデザコード
        public string CoverImageId { get; set; } = string.Empty;
        // アイコンURL
        public string IconUrl { get; set; } = string.Empty;
    }
}
