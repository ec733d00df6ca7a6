using Newtonsoft.Json;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// Product definition. The -1 and MinusOne defaults mark values that were not supplied.
    /// </summary>
    public class ProductItem
    {
        /// <summary>
        /// Not serialized, and left null unless it is assigned, unlike the other IconInfo holders.
        /// </summary>
        [JsonIgnore]
        /// <summary>
        /// アイコン情報
        /// </summary>
        public IconInfo IconInfo { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string ProductId { get; set; } = string.Empty;

        /// <summary>
        /// 商品適応可能ページ数
        /// </summary>
        public int PageNumber { get; set; } = -1;

        /// <summary>
        /// 商品適用最小枚数
        /// </summary>
        public int MinFrame { get; set; } = -1;

        /// <summary>
        /// 商品適用最大数
        /// </summary>
        public int MaxFrame { get; set; } = -1;

        /// <summary>
        /// 商品単価
        /// </summary>
        public decimal Price { get; set; } = decimal.MinusOne;

    }
}
