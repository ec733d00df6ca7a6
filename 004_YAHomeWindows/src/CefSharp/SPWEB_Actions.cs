namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// Web paths for the cart and ordering flow. Every path starts with the SPWEB prefix "/spweb/",
    /// so a change to that prefix must be repeated in each constant. The values are compile-time
    /// constants, so assemblies using them must be rebuilt when they change.
    /// </summary>
    public class SPWEB_Actions
    {
        /// <summary>
        /// spwebパス
        /// </summary>
        public const string SPWEB = "/spweb/";

        /// <summary>
        /// カートから注文へ
        /// </summary>
        public const string CART_BOOK_PREVIEW_ENTRY = "/spweb/photobook/cartbookpreviewentry";

        /// <summary>
        /// TOP画面からカートへ
        /// </summary>
        public const string CART_ORDER_COUNT_SELECT_ENTRY = "/spweb/order/cartordercountselectentry";

        /// <summary>
        /// 注文数選択用
        /// </summary>
        public const string CART_ORDER_COUNT_SELECT = "/spweb/order/cartordercountselect";

        /// <summary>
        /// 注文確認用
        /// </summary>
        public const string CART_ORDER_COMFIRM = "/spweb/order/orderconfirm";

        /// <summary>
        /// 注文完了用
        /// </summary>
        public const string CART_ORDER_COMPLETE = "/spweb/order/ordercomplete";

        /// <summary>
        /// パラメータチェック用
        /// </summary>
        public const string CART_PARAMETER_CHECK_ERROR = "/spweb/parametercheckerror";

        /// <summary>
        /// セッションタイムアウト用
        /// </summary>
        public const string CART_SESSION_TIMEOUT_ERROR = "/spweb/views/sessiontimeoutscreen";
    }
}
