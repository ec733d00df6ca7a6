/*
 * Describes one cover thumbnail by category, design and storage path. The strings default to empty
 * and IsRewrite defaults to true.
 */
using Microsoft.WindowsAPICodePack.Shell;

namespace YAHomeWindows.Model
{
    public class HalfCoverThumbnailItem
    {
        // カテゴリID
        public string CoverCategoryId { get; set; } = string.Empty;
        // 商品ID
        public string DesignId { get; set; } = string.Empty;
        // カテゴリ名
        public string CoverCategoryName { get; set; } = string.Empty;
        // ストレージパス
        public string StoragePath { get; set; } = string.Empty;
        // サムネイル上書きをするか
        public bool IsRewrite { get; set; } = true;
    }
}
