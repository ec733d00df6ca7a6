/*
 * Moves the session cookies named dwsid and dwsecuretoken_ between the CefSharp global cookie
 * store and the application's stored login information. SetCookiesAsync writes cookie values kept
 * by the app into the browser for the cart base URL, and SaveCookiesAsync reads them back from the
 * browser into UserSettingsAccessor's login data. Both methods log and swallow every exception, so
 * awaiting them never fails.
 */
using CefSharp;
using System;
using System.Linq;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.Utility;

namespace YAHomeWindows.CefSharp.Helper
{
    /// <summary>
    /// Cookie操作のヘルパークラス
    /// </summary>
    public class CookieHelper
    {
        #region メソッド

        /// <summary>
        /// Cookieを設定する
        /// </summary>
        /// <param name="dwSid">Cookie「dwsid」の値</param>
        /// <param name="dwSecureToken">Cookie「dwsecuretoken_」の値</param>
        /// <returns>処理状態</returns>
        public async Task SetCookiesAsync(string dwSid, string dwSecureToken)
        {
            try
            {
                YALog.AppLog.Instance.Start("--------------------------------");
                // A null manager is logged as an error and nothing is set.
                var manager = Cef.GetGlobalCookieManager();
                if (manager != null)
                {
                    // Cookies are scoped to the configured cart base URL, the host the cart pages
                    // are loaded from.
                    string cartUrl = ConnectionUrlBuilder.GetCartBaseUrl();
                    // Values CookieUtil cannot turn into a Cookie are skipped one by one, so one
                    // cookie can be set without the other.
                    if (CookieUtil.TryCreateCookie(dwSid, out Cookie dwSidCookie))
                    {
                        YALog.AppLog.Instance.Trace($"SetCookie-dwSid:{dwSidCookie}");
                        // The two writes are awaited in order, and an exception in the first skips
                        // the second by jumping to the catch.
                        await manager.SetCookieAsync(cartUrl, dwSidCookie);
                    }

                    if (CookieUtil.TryCreateCookie(dwSecureToken, out Cookie dwSecurityTokenCookie))
                    {
                        YALog.AppLog.Instance.Trace($"SetCookie-dwSecureToken:{dwSecurityTokenCookie}");
                        await manager.SetCookieAsync(cartUrl, dwSecurityTokenCookie);
                    }
                }
                else
                {
                    YALog.AppLog.Instance.Error("Cookieを制御できません");
                }
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }
            finally
            {
                YALog.AppLog.Instance.End("----------------------------------");
            }
        }

        /// <summary>
        /// Cookieを保存する
        /// </summary>
        /// <returns>処理状態</returns>
        private async Task SaveCookiesAsync()
        {
            try
            {
                YALog.AppLog.Instance.Start("--------------------------------");

                var manager = Cef.GetGlobalCookieManager();
                if (manager != null)
                {
                    // HttpOnly cookies are included in the visit, so those are found too.
                    var cookies = await manager.VisitUrlCookiesAsync(ConnectionUrlBuilder.GetCartBaseUrl(), includeHttpOnly: true);
                    // SingleOrDefault throws when two cookies match, which the catch only logs;
                    // the token is matched by prefix, so any name starting with dwsecuretoken_ is
                    // accepted.
                    Cookie dwsidCookie = cookies.SingleOrDefault(m => m.Name.Equals("dwsid"));
                    Cookie dwsecuretokenCookie = cookies.SingleOrDefault(m => m.Name.StartsWith("dwsecuretoken_"));

                    // Only a found dwsid triggers the copy; the token is still passed on when it
                    // was not found, as null.
                    if (dwsidCookie != null)
                    {
                        YALog.AppLog.Instance.Trace($"{dwsidCookie.Name}");
                        YALog.AppLog.Instance.Trace($"{dwsecuretokenCookie?.Name}");

                        var userInfo = UserSettingsAccessor.Instance.Settings.UserInfo;
                        if (userInfo.Login != null)
                        {
                            // Writes only into the in-memory settings object; nothing in this
                            // method saves it.
                            userInfo.Login.DwSid = CookieUtil.CombineValue(dwsidCookie);
                            userInfo.Login.DwSecureToken = CookieUtil.CombineValue(dwsecuretokenCookie);
                        }
                        else
                        {
                            YALog.AppLog.Instance.Trace("③エラー：ログイン情報読み込めず");
                        }
                    }
                    else
                    {
                        YALog.AppLog.Instance.Trace("②エラー：Cookie読み込めず");
                    }
                }
                else
                {
                    YALog.AppLog.Instance.Trace("①エラー：Cookie読み込めず");
                }
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }
            finally
            {
                YALog.AppLog.Instance.End("----------------------------------");
            }
        }
        #endregion メソッド
    }
}
