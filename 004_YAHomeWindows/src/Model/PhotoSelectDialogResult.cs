/*
 * Result of a photo selection dialog: the chosen thumbnails plus two flags. The two subclasses
 * differ only in the label their ToString returns.
 */
using System.Collections.Generic;
using System.Linq;
using YAHomeWindows.Common;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// 写真選択ダイアログの結果
    /// </summary>
    public class PhotoSelectDialogResult
    {
        public List<ThumbnailItem> ThumbnailList { get; set; } = new List<ThumbnailItem>();
        /// <summary>
        /// The first thumbnail, or null when the list is empty.
        /// </summary>
        public ThumbnailItem Thumbnail => ThumbnailList.FirstOrDefault();
        public bool Accepted { get; set; }
        public bool IsPositiveAction { get; set; }
    }

    /// <summary>
    /// Returns a fixed label for this result kind.
    /// </summary>
    public class SemiAutoSelectDialogResult : PhotoSelectDialogResult
    {
        public override string ToString()
        {
            return "写真範囲②";
        }
    }

    public class ManualSelectDialogResult : PhotoSelectDialogResult
    {
        public override string ToString()
        {
            return "写真範囲③";
        }
    }
}
