/*
 * Describes a selected product: its product and service IDs, its page count and its allowed photo
 * range. It also derives the page size from the service ID.
 */
namespace YAHomeWindows.Model
{
    public class ProductInfo
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public string ProductId { get; set; } = string.Empty;

        /// <summary>
        /// サービスID
        /// </summary>
        public string ServiceId { get; set; } = string.Empty;

        /// <summary>
        /// ページ数（0以下の場合は対象外とする）
        /// </summary>
        public int PageNumber { get; set; } = default(int);

        /// <summary>
        /// 最大写真選択枚数
        /// </summary>
        public int MaxFrame { get; set; } = default(int);

        /// <summary>
        /// 最小写真選択枚数
        /// </summary>
        public int MinFrame { get; set; } = default(int);

        /// <summary>
        /// 一覧判別、ログ情報生成用
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // MinFrame is not part of this text.
            return string.Format("ProductId[{0}] ServiceId[{1}] PageNumber[{2}] MaxFrame[{3}]", ProductId, ServiceId, PageNumber, MaxFrame);
        }

        /// <summary>
        /// サービスIDからページサイズを取得
        /// </summary>
        /// <returns></returns>
        public string GetPageSize()
        {
            // Takes the second underscore-separated part of ServiceId, so "svc_A4" gives "A4". A
            // null or empty ID returns "Unknown". So does an ID without an underscore, because the
            // empty catch swallows its index error.
            string returnValue = "Unknown";
            try
            {
                if (!string.IsNullOrEmpty(ServiceId))
                {
                    returnValue = ServiceId.Split('_')[1];
                }
            }
            catch
            {
            }
            return returnValue;
        }
    }
}
