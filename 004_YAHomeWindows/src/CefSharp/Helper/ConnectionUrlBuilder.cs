/*
 * Builds the storefront page URLs from the cart settings of the production retailer data, and
 * tells which page a browser address belongs to. Two URL families exist: formats with a site ID
 * placeholder sit under the /on/demandware.store/ path on the SFCC base URL, while the others hang
 * off the cart base URL, which is the SFCC base URL followed by the retailer path. Each Is method
 * turns its own built URL into a lowercased path with GetAction and compares it with the given
 * target, so the target must already be a path produced the same way. Settings are read on every
 * call, never cached.
 */
using System;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.CefSharp.Helper
{
    /// <summary>
    /// URLヘルパークラス
    /// </summary>
    public static class ConnectionUrlBuilder
    {
        /// <summary> ログインページURLフォーマット </summary>
        public const string LOGIN_URL_FORMAT = "{0}/on/demandware.store/{1}/ja_JP/Login-Show?{2}";
        /// <summary> カートページURLフォーマット </summary>
        private const string CART_URL_FORMAT = "{0}/cart";
        /// <summary> 支払い方法選択ページURLフォーマット </summary>
        public const string PAYMENT_METHOD_URL_FORMAT = "{0}/on/demandware.store/{1}/ja_JP/COShipping-SingleShipping";
        /// <summary> 配送先選択ページURLフォーマット </summary>
        public const string SHIPPING_PAGE = "{0}/shipping";
        /// <summary> 注文内容確認ページURLフォーマット </summary>
        public const string ORDER_CONFIRM_URL_FORMAT = "{0}/on/demandware.store/{1}/ja_JP/COBilling-Billing";
        /// <summary> 注文完了ページURLフォーマット </summary>
        public const string ORDER_COMPLETE_URL_FORMAT = "{0}/orderconfirmation";
        /// <summary> 注文完了3DSページURLフォーマット </summary>
        public const string ORDER_COMPLETE_3DS_URL_FORMAT = "{0}/orderconfirmation3ds";

        /// <summary> 楽天決済注文確定ページURLフォーマット </summary>
        public const string ORDER_SUBMIT_RAKUTEN = "{0}/on/demandware.store/{1}/ja_JP/COPlaceOrder-RakutenSubmit";

        /// <summary> 楽天決済IDでの注文失敗ページURLフォーマット </summary>
        public const string ORDER_FAIL_RAKUTEN = "{0}/on/demandware.store/{1}/ja_JP/COPlaceOrder-RakutenIdFail";
        /// <summary> d払い決済注文確定ページURLフォーマット </summary>
        public const string ORDER_SUBMIT_D_PAYMENT = "{0}/on/demandware.store/{1}/ja_JP/COPlaceOrder-CarrierPaymentSubmit";
        /// <summary> エラーページURLフォーマット </summary>
        public const string ERROR_URL_FORMAT = "{0}/error";

        /// <summary>
        /// ログインページURL取得
        /// </summary>
        /// <returns></returns>
        public static string GetLoginUrl()
        {
            // Only this URL carries a query string, taken as stored from LoginParam with no
            // encoding.
            return string.Format(LOGIN_URL_FORMAT, GetSFCCBaseUrl(), GetSiteId(), GetLoginParam());
        }

        /// <summary>
        /// カートページURL取得
        /// </summary>
        /// <returns></returns>
        public static string GetCartUrl()
        {
            // Example: with RetailerPath "/r" and a base URL with no path, the result's path is
            // "/r/cart".
            return string.Format(CART_URL_FORMAT, GetCartBaseUrl());
        }

        /// <summary>
        /// 支払い方法URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetPaymentMethodUrl()
        {
            // Example: with site ID "S", GetAction turns this into
            // "/on/demandware.store/s/ja_jp/coshipping-singleshipping", the site ID lowercased
            // along with the rest.
            return string.Format(PAYMENT_METHOD_URL_FORMAT, GetSFCCBaseUrl(), GetSiteId());
        }

        /// <summary>
        /// 配送先URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetShippingMethodUrl()
        {
            return string.Format(SHIPPING_PAGE, GetCartBaseUrl());
        }

        /// <summary>
        /// 注文確認URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetOrderConfirmUrl()
        {
            return string.Format(ORDER_CONFIRM_URL_FORMAT, GetSFCCBaseUrl(), GetSiteId());
        }

        /// <summary>
        /// 注文完了URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetOrderCompleteUrl()
        {
            return string.Format(ORDER_COMPLETE_URL_FORMAT, GetCartBaseUrl());
        }

        /// <summary>
        /// 注文完了3ds URL取得
        /// </summary>
        /// <returns></returns>
        public static string GetOrderComplete3dsUrl()
        {
            return string.Format(ORDER_COMPLETE_3DS_URL_FORMAT, GetCartBaseUrl());
        }

        /// <summary>
        /// 楽天決済注文確定ページURL取得
        /// </summary>
        public static string GetRakutenPaymentOrderSubmitUrl()
        {
            return string.Format(ORDER_SUBMIT_RAKUTEN, GetSFCCBaseUrl(), GetSiteId());
        }

        /// <summary>
        /// 楽天決済での注文失敗ページURL取得
        /// </summary>
        public static string GetRakutenPaymentOrderFailUrl()
        {
            return string.Format(ORDER_FAIL_RAKUTEN, GetSFCCBaseUrl(), GetSiteId());
        }

        /// <summary>
        /// d払い決済での注文確定ページURL取得
        /// </summary>
        public static string GetDPaymentOrderSubmitUrl()
        {
            return string.Format(ORDER_SUBMIT_D_PAYMENT, GetSFCCBaseUrl(), GetSiteId());
        }

        /// <summary>
        /// エラーページURL取得
        /// </summary>
        /// <returns></returns>
        public static string GetErrorUrl()
        {
            // The error page belongs to the cart base URL family, so its action is the retailer
            // path plus "/error".
            return string.Format(ERROR_URL_FORMAT, GetCartBaseUrl());
        }

        /// <summary>
        /// SFCCのActionを取得
        /// </summary>
        /// <returns></returns>
        public static string GetAction(string targetUrl)
        {
            // The Uri constructor throws UriFormatException for a relative or malformed address,
            // so targetUrl must be absolute.
            Uri url = new Uri(targetUrl);
            // AbsolutePath drops host, query and fragment; lowercasing applies only to this built
            // side, and the trace below logs every call, including those from each Is method.
            string action = url.AbsolutePath.ToLower();
            YALog.AppLog.Instance.Trace("◆◆◆◆ action:" + action);
            return action;
        }

        /// <summary>
        /// カートページ用のSFCCのベースURLを取得
        /// </summary>
        /// <returns></returns>
        public static string GetCartBaseUrl()
        {
            var url = GetSFCCBaseUrl();
            var retailerPath = GetRetailerPath();
            // Joined with no separator, so any slash between base URL and retailer path must come
            // from the stored values.
            return url + retailerPath;
        }

        /// <summary>
        /// カートページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsCartPage(string target)
        {
            // Example: for a cart URL whose path is "/r/cart", a target of "/r/cart" returns true,
            // while "/R/Cart" or "/r/cart/" returns false because Equals is exact.
            return ConnectionUrlBuilder.GetAction(GetCartUrl()).Equals(target);
        }

        /// <summary>
        /// 支払い方法選択ページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsPaymentMethodPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetPaymentMethodUrl()).Equals(target);
        }

        /// <summary>
        /// 配送先選択ページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsShippingMethodPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetShippingMethodUrl()).Equals(target);
        }

        /// <summary>
        /// 注文確認ページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsOrderConfirmPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetOrderConfirmUrl()).Equals(target);
        }

        /// <summary>
        /// 注文完了ページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsOrderCompletePage(string target)
        {
            // Whole paths are compared, so "/r/orderconfirmation3ds" does not count as this page;
            // IsOrderComplete3dsPage covers it.
            return ConnectionUrlBuilder.GetAction(GetOrderCompleteUrl()).Equals(target);
        }

        /// <summary>
        /// 注文完了ページ3DS
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsOrderComplete3dsPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetOrderComplete3dsUrl()).Equals(target);
        }

        /// <summary>
        /// 楽天決済注文確定ページかどうか
        /// </summary>
        public static bool IsRakutenPaymentOrderSubmitPage(string target)
        {
            // These three payment pages share the site-ID family and differ only in the last path
            // segment.
            return ConnectionUrlBuilder.GetAction(GetRakutenPaymentOrderSubmitUrl()).Equals(target);
        }

        /// <summary>
        /// 楽天決済での注文失敗ページかどうか
        /// </summary>
        public static bool IsRakutenPaymentOrderFailPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetRakutenPaymentOrderFailUrl()).Equals(target);
        }

        /// <summary>
        /// d払い決済での注文確定ページかどうか
        /// </summary>
        public static bool IsDPaymentOrderSubmitPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetDPaymentOrderSubmitUrl()).Equals(target);
        }

        /// <summary>
        /// エラーページかどうか
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool IsErrorPage(string target)
        {
            return ConnectionUrlBuilder.GetAction(GetErrorUrl()).Equals(target);
        }

        /// <summary>
        /// SFCCのベースURLを取得
        /// </summary>
        /// <returns></returns>
        public static string GetSFCCBaseUrl()
        {
            // Each getter here dereferences Data.Production.CartSettings on every call, so the
            // retailer data must be loaded before any URL is built or checked.
            return RetailerInfoDataAccessor.Instance.Data.Production.CartSettings.BaseUrl;
        }

        /// <summary>
        /// 販社IDを取得
        /// </summary>
        /// <returns></returns>
        public static string GetSiteId()
        {
            return RetailerInfoDataAccessor.Instance.Data.Production.CartSettings.SiteId;
        }

        /// <summary>
        /// 販社パス
        /// </summary>
        /// <returns></returns>
        public static string GetRetailerPath()
        {
            return RetailerInfoDataAccessor.Instance.Data.Production.CartSettings.RetailerPath;
        }

        /// <summary>
        /// ログイン用パラメータを取得
        /// </summary>
        /// <returns></returns>
        public static string GetLoginParam()
        {
            return RetailerInfoDataAccessor.Instance.Data.Production.CartSettings.LoginParam;
        }
    }
}
