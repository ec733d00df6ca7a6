namespace YAHomeWindows.Model
{
    /// <summary>
    /// Theme entry. The name and description fields hold localization keys, not display text.
    /// </summary>
    public class ThemeItem
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// テーマ種別
        /// </summary>
        public string ThemeType { get; set; } = string.Empty;

        /// <summary>
        /// テーマ名称キー（多言語化したものの検索名）
        /// </summary>
        public string NameKey { get; set; } = string.Empty;

        /// <summary>
        /// サムネイルURL
        /// </summary>
        public string ThumbnailUrl { get; set; } = string.Empty;

        /// <summary>
        /// 説明タイトルキー（多言語化したもの）
        /// </summary>
        public string DescriptionTitleKey { get; set; } = string.Empty;

        /// <summary>
        /// 説明文言キー（多言語化したもの）
        /// </summary>
        public string DescriptionContentsKey { get; set; } = string.Empty;
    }
}
