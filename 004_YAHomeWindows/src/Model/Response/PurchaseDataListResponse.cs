/*
 * Server response carrying the list of purchased books.
 */
using System.Collections.Generic;

namespace YAHomeWindows.Model.Response
{
    public class PurchaseDataListResponse : WebApiResponseBase
    {

        public List<PurchaseData> PurchasedList { get; set; }
    }
}
