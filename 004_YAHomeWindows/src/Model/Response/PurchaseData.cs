/*
 * A purchased book record with update, edit and order data, mapping the ImageURL and OrderID keys.
 */
using Newtonsoft.Json;
using System;

namespace YAHomeWindows.Model.Response
{
    public class PurchaseData : BookDataBase
    {
        public DateTime UpdateDate { get; set; }

        [JsonProperty("ImageURL")]
        public string ThumbnailUrl { get; set; }

        [JsonProperty("OrderID")]
        public string OrderId { get; set; }

        public DateTime EditDate { get; set; }

        /// <summary>
        /// Returns EditDate, so purchased books always get a first caption.
        /// </summary>
        public override DateTime? DispDate
        {
            get
            {
                return EditDate;
            }
        }
    }
}
