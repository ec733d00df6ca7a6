using System.Collections.Generic;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// A service with its products and the per-page frame limits.
    /// </summary>
    public class ServiceItem
    {
        /// <summary>
        /// サービスID
        /// </summary>
        public string ServiceId { get; set; } = string.Empty;

        /// <summary>
        /// サービス名称
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 商品リスト
        /// </summary>
        public List<ProductItem> ProductList { get; set; } = new List<ProductItem>();

        /// <summary>
        /// 1ページ最大フレーム数（new！タブ上限枚数）
        /// </summary>
        public int MaxFrameCountInPage { get; set; }

        /// <summary>
        /// ページ閉じる前特別警告枚数
        /// </summary>
        public int ThresholdCloseFrameCountInPage { get; set; }
    }
}
