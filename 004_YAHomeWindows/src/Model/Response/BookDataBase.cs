/*
 * Shared base for saved and purchased book records from the server, holding their IDs, title,
 * expiry and share flag. It also builds the caption lines shown under each book. DispDate is null
 * here and overridden by subclasses. GetFirstCaption combines DispDate with the paper size parsed
 * from ProductId, and GetSecondCaption uses the days left until GetExpireDate.
 */
using Newtonsoft.Json;
using System;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Properties;

namespace YAHomeWindows.Model.Response
{
    public class BookDataBase
    {
        public int ItemId { get; set; }

        public string ApplicationId { get; set; }
        public string RetailerId { get; set; }
        public string ProductId { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// AlbumId
        /// </summary>
        public string AlbumId { get; set; }

        /// <summary>
        /// 閲覧完了したAlbumID。
        /// </summary>
        public string NewAlbumId { get; set; }
        public string Title { get; set; }
        public string ExpireDate { get; set; }
        public string SaveId { get; set; }
        public bool Share { get; set; }

        /// <summary>
        /// The server sends this key as "BookID".
        /// </summary>
        [JsonProperty("BookID")]
        public string BookId { get; set; }

        /// <summary>
        /// This is null in the base class, so a plain BookDataBase gets an empty first caption.
        /// </summary>
        public virtual DateTime? DispDate
        {
            get { return null; }
        }

        /// <summary>
        /// 最下段文言1を取得
        /// </summary>
        /// <returns></returns>
        public string GetFirstCaption()
        {
            string caption = string.Empty;
            // 展示日
            if (DispDate != null)
            {
                // The date is formatted as year.month.day without leading zeros. It is then filled
                // into the resource format together with the paper size name.
                string date = DispDate.HasValue ? DispDate.Value.ToString("yyyy.M.d") : null;
                // サイズ
                string paperSize = GetPaperSizeType().ToString();
                caption = string.Format(Resources.ID201_12, date, paperSize);
            }
            return caption;
        }
        /// <summary>
        /// 最下段文言2を取得
        /// </summary>
        /// <returns></returns>
        public string GetSecondCaption()
        {
            int remainingDays;
            // The remaining day count comes from the helper's out parameter.
            DateTimeHelper.CheckExpireDateType(GetExpireDate(), out remainingDays);
            return string.Format(Resources.ID201_13, remainingDays);
        }

        /// <summary>
        /// タイトルを取得。nullの場合は空文字を返す
        /// </summary>
        /// <returns></returns>
        public string GetTitle()
        {
            return Title ?? "";
        }

        public PaperSizeType GetPaperSizeType()
        {
            PaperSizeType paperSize = PaperSizeType.None;
            // Uses the second underscore-separated part of ProductId as an enum name or number. A
            // null ID, or one with fewer than two parts, keeps None. A failed parse leaves the
            // enum's zero value set by TryParse.
            string[] arrayProductId = ProductId?.Split('_');
            if (1 < arrayProductId?.Length)
            {
                Enum.TryParse(arrayProductId[1], out paperSize);
            }
            return paperSize;
        }

        /// <summary>
        /// 有効期限を取得
        /// 取得できなかった場合は翌日
        /// </summary>
        /// <returns></returns>
        public DateTime GetExpireDate()
        {
            DateTime expireDate;
            if (DateTime.TryParse(ExpireDate, out expireDate))
            {
                return expireDate;
            }
            return DateTime.Now.AddDays(1);
        }
    }
}
