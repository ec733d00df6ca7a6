namespace YAHomeWindows.Model
{
    /// <summary>
    /// Dates stay as received strings with no parsing or validation, and every field is null until
    /// set.
    /// </summary>
    public class TemporarilySaveDataItem
    {
        /// <summary>
        /// 一時保存ID
        /// </summary>
        public string SaveId { get; set; }
        /// <summary>
        /// アルバムID
        /// </summary>
        public string AlbumId { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// 作成日時
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// 有効期限
        /// </summary>
        public string ExpireDate { get; set; }
        /// <summary>
        /// 保存データタイトル
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 表紙サムネイル
        /// </summary>
        public string CoverThumbnailUrl { get; set; }
    }
}
