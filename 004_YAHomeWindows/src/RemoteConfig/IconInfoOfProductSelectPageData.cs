/*
 * One product icon entry, pairing a product id with its icon URL; both default to empty.
 */
namespace YAHomeWindows.RemoteConfig
{
    public class IconInfoOfProductSelectPageData
    {
        // 商品ID
        public string ProductId { get; set; } = string.Empty;
        // アイコンURL
        public string IconUrl { get; set; } = string.Empty;
    }
}
