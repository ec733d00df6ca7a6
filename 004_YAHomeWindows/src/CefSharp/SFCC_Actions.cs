/*
 * Holds URL path strings for two cart-in actions and the cart page.
 */
namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// SFCCのアクション一覧
    /// </summary>
    public class SFCC_Actions
    {
        public const string CART_IN = "/appcollab/v2/cartin";
        public const string CART_IN_KT = "/appcollab/ya-kt2/cartin";
        public const string CART_PAGE = "/cart";
    }
}
