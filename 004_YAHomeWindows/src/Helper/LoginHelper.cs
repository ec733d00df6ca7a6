/*
 * Signs a user in through GigyaHiddenWindow and a Web API, saves the credentials and tokens to
 * user settings, and tracks the signed-in state in the static IsLogin flag. DoLoginAsync is the
 * entry point: it shows a wait wall, runs the hidden window, calls the API off the calling thread,
 * and on success stores the login before setting IsLogin. DoLogout, LoginFail and
 * OverTimeLogoutProcess clear that state again. The remaining methods open the browser on a
 * registration or password page chosen by the retailer ID from RetailerInfoDataAccessor.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using YALog;
using YAHomeWindows.Utility;
using YAHomeWindows.Controller;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YAHomeWindows.View.Windows;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// ログイン制御を提供します
    /// </summary>
    public class LoginHelper
    {
        /// <summary>
        /// ベースURL(開発環境)
        /// </summary>
        public const string BASE_URL_DEVELOPMENT = "https://www.dev.album-service.example";
        /// <summary>
        /// ベースURL(本番環境)
        /// </summary>
        public const string BASE_URL_PRODUCTIN = "https://www.album-service.example";
        /// <summary>
        /// 会員専用ページ用URL(開発環境)
        /// </summary>
        public const string MEMBERS_BASE_URL_DEVELOPMENT = "https://stg-member.members-site.example";
        /// <summary>
        /// 会員専用ページ用URL(本番環境)
        /// </summary>
        public const string MEMBERS_BASE_URL_PRODUCTION = "https://member.members-site.example";

        /// <summary>
        ///  会員登録を行う
        /// </summary>
        public const string GET_REGISTER_USER = "{0}/ipshelper/registerUser.jsp?asp_id={1}";

        /// <summary>
        /// パスワード変更を行う
        /// </summary>
        public const string GET_FORGET_PASSWORD = "{0}/ipshelper/forgetPassword.jsp?asp_id={1}";

        /// <summary>
        /// パスワード登録を行う
        /// </summary>
        public const string GET_REGISTER_PASSWORD = "{0}/password-init.html";


        /// <summary>
        /// 会員登録画面(一部の提携先のみ）
        /// </summary>
        public const string REGISTER_USER_URI_FORMAT = "{0}/on/demandware.store/{1}/ja_JP/Account-StartRegister";

        /// <summary>
        /// パスワード再設定画面(一部の提携先のみ）
        /// </summary>
        public const string FORGET_PASSWORD_URI_FORMAT = "{0}/on/demandware.store/{1}/ja_JP/Account-PasswordResetDialog";
        /// <summary>
        /// ログイン中か
        /// </summary>
        public static bool IsLogin { get; private set; } = false;

        #region プロパティ

        #endregion

        #region 公開メソッド

        /// <summary>
        /// メールアドレスとパスワードでログインを行う
        /// </summary>
        /// <param name="mailAddress">メールアドレス</param>
        /// <param name="password">パスワード</param>
        /// <param name="useAutoLogin">自動ログインするか</param>
        /// <returns></returns>
        public static async Task<LoginResponse> DoLoginAsync(string mailAddress, string password, bool useAutoLogin)
        {
            LoginResponse response = null;
            try
            {
                // The wait wall shown here is hidden in the outer finally, so every exit path
                // removes it, including the early return and any exception.
                WaitWallController.Instance.ShowWaitWall();

                AppLog.Instance.Trace("○○○○○○○○GigyaHiddenWindowを表示します");

                //GigyaHiddenウィンドウを表示し、ログイン実行
                var dwSid = string.Empty;
                var dwSecureToken = string.Empty;
                // The session values are copied out inside the using block, before the window is
                // disposed, so they stay available for the API call and for saving.
                using (var win = new GigyaHiddenWindow(mailAddress, password))
                {
                    var result = win.ShowDialog();
                    // Any dialog result other than true, including null when the window closes
                    // without setting one, returns a new response with Result 3 and skips the API
                    // call.
                    if (result != true)
                    {
                        //認証エラー
                        return new LoginResponse { Result = 3 };
                    }
                    //GigyaHiddenWindow でのログインに成功したため、OCapi認証用の情報を取得
                    dwSid           = win.DwSid;
                    dwSecureToken   = win.DwSecureToken;

                }

                AppLog.Instance.Trace("○○○○○○○○GigyaHiddenWindowを閉じました");

                // The blocking accessor call runs on a pool thread, and the closure writes its
                // outcome to response for the checks that follow the await.
                await Task.Run(() =>
                {
                    using (var accessor = new WebApiAccessor())
                    {
                        //RetailerId == 0 の場合、OCapi認証は行わない
                        if (RetailerInfoDataAccessor.Instance.RetailerId == 0)
                        {
                            // With retailer ID 0 only the mail address and password are sent, and
                            // the tokens from the hidden window are not used.
                            response = accessor.PostLogin(mailAddress, password);
                            return;
                        }
                        //提携先の場合はOCapi認証を利用する
                        response = accessor.PostLoginOCAPI(dwSid: dwSid,dwSecureToken:dwSecureToken);
                    }
                });

                // Both the general response check and the Authorized flag must pass; otherwise the
                // method logs the Result code and returns the same response unchanged.
                if (response.CheckResponse() && response.Authorized)
                {
                    AppLog.Instance.Trace("○○○○ 認証成功");

                    // isLogin is set before the try, so the finally below runs with true even if
                    // saving the settings throws.
                    var isLogin = true;
                    try
                    {
                        if (useAutoLogin) AppLog.Instance.Trace("□□□□ 自動ログインする");
                        else AppLog.Instance.Trace("■■■■ 自動ログインしない");

                        var userInfo = UserSettingsAccessor.Instance.Settings.UserInfo;
                        // When no login has been stored yet, a new LoginInfo is filled in and
                        // attached to userInfo further down, so the next login reuses it.
                        var login = userInfo.Login ?? new LoginInfo();

                        login.MailAddress   = mailAddress;
                        login.Password      = password;
                        login.UserName      = response.UserName;
                        login.LoginTime     = response.LoginTime;
                        login.Token         = response.Token;
                        login.DwSid         = dwSid;            //OCapi認証用
                        login.DwSecureToken = dwSecureToken;    //OCapi認証用

                        userInfo.UseAutoLogin = useAutoLogin;
                        userInfo.MailAddress  = mailAddress;
                        userInfo.SeqId        = response.SeqId;
                        userInfo.Password     = password;
                        userInfo.Login        = login;
                        
                        // Save runs only after every field is set, so the saved file holds the
                        // mail address, password, tokens and auto-login choice from this login
                        // together.
                        UserSettingsAccessor.Instance.Save();
                        
                    }
                    finally
                    {
                        if (isLogin)
                        {
                            //Firebaseログ送信(ログイン済みか)
                            FirebaseLogAccessor.Instance.SendLoginLog(response.SeqId, response.UID);
                        }
                        AppLog.Instance.Info($"ログイン結果: {isLogin}");
                        // IsLogin becomes true only here, after saving has been attempted, and the
                        // send-log call happens first, still inside the finally.
                        LoginHelper.IsLogin = isLogin;
                    }
                    return response;
                }
                AppLog.Instance.Error($"ログイン結果: 失敗-{response.Result}");
            }
            finally
            {
                // This runs after the inner finally, so the wall stays visible until the login
                // state has been saved and set.
                WaitWallController.Instance.HideWaitWall();
            }
            return response;
        }

        /// <summary>
        /// ログインできなかった場合の共通処理
        /// </summary>
        public static void LoginFail()
        {
            var retailerId  = RetailerInfoDataAccessor.Instance.RetailerId;
            // The message key ends in the retailer ID, so retailer 9 reads "ID002_00_9" and each
            // retailer can have its own wording.
            var errorMsg    = Properties.Resources.ResourceManager.GetString($"ID002_00_{retailerId}");

            // The error dialog is shown before the logout, so the stored login is cleared after
            // the dialog call returns.
            DialogController.Instance.ShowErrorDialog(errorMsg, Properties.Resources.ID301_03);
            
            //ログアウト
            LoginHelper.DoLogout();
        }

        /// <summary>
        /// ログアウトを行う
        /// </summary>
        public static void DoLogout()
        {
            try
            {
                // The finally below clears IsLogin and logs the logout even if the settings logout
                // throws.
                UserSettingsAccessor.Instance.DoLogout();
            }
            finally
            {
                AppLog.Instance.Info("ログアウトしました");
                LoginHelper.IsLogin = false;
            }
        }

        /// <summary>
        /// 会員登録ページへ遷移する
        /// </summary>
        public static void RegisterUser()
        {
            var retailerId = RetailerInfoDataAccessor.Instance.RetailerId;

            // Retailer IDs 9 and 15 take their base URL and site ID from the account-register
            // settings and fill REGISTER_USER_URI_FORMAT with them in that order.
            if (retailerId == 9 || retailerId == 15)
            {
                //アカウント登録設定を持つ提携先の場合
                var baseUrl = GetAccountBaseUrl();
                var siteId = GetAccountSiteId();

                var url = string.Format(REGISTER_USER_URI_FORMAT, baseUrl, siteId);

                //会員登録ページへ遷移
                ProcessUtil.Navigate(url);
                return;
            }

            var membersUrl = "";
            // Retailer 1 gets its own registration address, and every other ID opens the
            // members-site login page.
            if (retailerId == 1)
            {
                //提携先独自の会員登録url
                membersUrl = "https://member.retailer-shop.example/account/regist/basic/input";
            }
            else
            {
                //その他は会員専用ページのログインurl
                membersUrl = "https://member.members-site.example/login.html";
            }

            ProcessUtil.Navigate(membersUrl);
        }

        /// <summary>
        /// パスワード変更ページへ遷移する
        /// </summary>
        public static void ForgetPassword()
        {
            var retailerId = RetailerInfoDataAccessor.Instance.RetailerId;

            // The same retailer split as in RegisterUser applies, but with
            // FORGET_PASSWORD_URI_FORMAT and, for retailer 1, a reset page.
            if (retailerId == 9 || retailerId == 15)
            {
                //アカウント登録設定を持つ提携先の場合
                var baseUrl = GetAccountBaseUrl();
                var siteId = GetAccountSiteId();

                var url = string.Format(FORGET_PASSWORD_URI_FORMAT, baseUrl, siteId);
                //パスワード再設定ページへ遷移
                ProcessUtil.Navigate(url);
                return;
            }
            
            var membersUrl = "";
            if (retailerId == 1)
            {
                //提携先独自のパスワード再設定url
                membersUrl = "https://member.retailer-shop.example/sp/reminder/reset.do";
            }
            else
            {
                //その他は会員専用ページのログインurl
                membersUrl = "https://member.members-site.example/login.html";
            }

            ProcessUtil.Navigate(membersUrl);
        }

        /// <summary>
        /// パスワード登録ページへ遷移する
        /// </summary>
        public static void RegisterPassword()
        {
            var baseUrl = GetMembersBaseUrl();


            // GET_REGISTER_PASSWORD has only the {0} slot, so the result is the production members
            // base URL followed by "/password-init.html".
            var url = string.Format(GET_REGISTER_PASSWORD, baseUrl);

            ProcessUtil.Navigate(url);
        }

        /// <summary>
        /// ユーザ名を取得する
        /// </summary>
        /// <returns></returns>
        public static string GetUserName()
        {
            // Returns null when no login has been stored, because Login is accessed with the
            // null-conditional operator.
            return UserSettingsAccessor.Instance.Settings.UserInfo.Login?.UserName;
        }

        /// <summary>
        /// タイムアウトログアウト処理
        /// </summary>
        public static void OverTimeLogoutProcess()
        {
            //ログアウト処理
            DoLogout();

            //セッションデータ削除
            UserSettingsAccessor.Instance.Delete();

            //トップページに移動
            PageController.Instance.MovePage(PageType.Top);


            // The dialog comes last: the logout, the deletion of the session data and the move to
            // the top page are done before the user is told of the timeout.
            var dialogMessage = Properties.Resources.ID000_11;

            DialogController.Instance.ShowConfirmDialog(dialogMessage, ButtonType.OK);
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// ベースURL取得
        /// </summary>
        /// <returns>ベースURL</returns>
        private static string GetBaseUrl()
        {
            // Returns the production URL whatever the environment.
            return BASE_URL_PRODUCTIN;
        }
        /// <summary>
        /// ベースURL取得(アカウント用)
        /// </summary>
        /// <returns>ベースURL</returns>
        private static string GetAccountBaseUrl()
        {
            // Reads the Production block of the retailer data, so the account pages always use the
            // production base URL.
            return RetailerInfoDataAccessor.Instance.Data.Production.AccountRegisterSettings.BaseUrl;
        }

        /// <summary>
        /// SiteID取得(アカウント用)
        /// </summary>
        /// <returns></returns>
        private static string GetAccountSiteId()
        {
            // The site ID comes from the same Production settings as the base URL, so the two
            // values always match.
            return RetailerInfoDataAccessor.Instance.Data.Production.AccountRegisterSettings.SiteId;
        }

        /// <summary>
        /// 会員専用ページベースURL取得
        /// </summary>
        /// <returns>ベースURL</returns>
        private static string GetMembersBaseUrl()
        {
            // Returns the production members URL, which RegisterPassword puts into its format
            // string.
            return MEMBERS_BASE_URL_PRODUCTION;
        }
        #endregion
    }
}
