/*
 * Signs a user in inside a hidden Chromium browser and keeps the resulting store session cookies
 * as DwSid and DwSecureToken. InitializeWindow builds the browser and registers a script bridge.
 * Once the browser is initialized it loads the login URL, and when a page whose URL contains
 * Login-Show finishes loading, DoLogin runs a login script chosen by retailer id. The outcome
 * reaches BoundObj_ScriptNotify, either through the bound object or by a direct call, which polls
 * the page for the logged-in marker, reads cookies on success and closes the window by setting
 * DialogResult. mProcessPhase is the shared state that gates the load handler, so the login script
 * starts only from the ShowLoginArea phase.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;

using YALog;

using YAHomeWindows.Common;
using YAHomeWindows.Utility;
using YAHomeWindows.Accessor;

using CefSharp;
using CefSharp.Wpf;
using YAHomeWindows.CefSharp;
using YAHomeWindows.CefSharp.Helper;

namespace YAHomeWindows.View.Windows {
    /// <summary>
    /// 隠しログインWindow
    /// </summary>
    public partial class GigyaHiddenWindow : WindowBase {
        private const string LOGIN_GIG_TOKEN_URL = "https://login-cdc.example";
        private const string COOKIES_NAME_GIG_TOKEN = "gig_loginToken_";

        /// <summary>
        /// ログインフェーズ
        /// </summary>
        enum LoginPhase {
            LoginFailed = -1,
            None = 0,
            ShowLoginArea = 1,  //ログインエリア表示時
            LoginWorking = 2,   //ログイン中
            LoginCompleted = 3  //ログイン情報表示時
        }

        /// <summary>
        /// Held for the life of the window and written into the login scripts through
        /// JavaScriptStringEncode.
        /// </summary>
        private string mUserName;
        private string mPassword;
        /// <summary>
        /// Base URL whose cookies GetCookiesAsync visits after a successful sign-in.
        /// </summary>
        private string mSFCCBaseUrl;
        private string mLoginUrl;

        /// <summary>
        /// ブラウザ
        /// </summary>
        private ChromiumWebBrowser mBrowser;

        /// <summary>
        /// Stays None until the browser reports it is initialized; the login scripts and the status
        /// check move it to LoginWorking, and BoundObj_ScriptNotify sets the final value.
        /// </summary>
        private LoginPhase mProcessPhase;
        /// <summary>
        /// Chooses the login script in DoLogin and decides in BoundObj_ScriptNotify whether a
        /// missing session cookie still counts as success.
        /// </summary>
        private int mRetailer;

        #region プロパティ

        /// <summary>
        /// Set only by GetCookiesAsync; it stays null if the cookies cannot be read or the read
        /// throws.
        /// </summary>
        public string DwSid { get; private set; }
        public string DwSecureToken { get; private set; }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        public GigyaHiddenWindow(string userName, string password) {
            mUserName = userName;
            mPassword = password;
            InitializeComponent();
        }


        /// <summary>
        /// Window 初期化
        /// </summary>
        public override void InitializeWindow() {
            try {
                YALog.AppLog.Instance.Start();
                // The null check keeps repeated calls from creating a second browser or attaching
                // the handlers twice.
                if (mBrowser == null) {
                    YALog.AppLog.Instance.Trace("@@@@ Initialized Chromium - Gigya @@@@");
                    mBrowser = new ChromiumWebBrowser();
                    mRetailer = RetailerInfoDataAccessor.Instance.RetailerId;

                    mBrowser.LoadingStateChanged += OnLoadingStateChangedAsync;
                    mBrowser.IsBrowserInitializedChanged += OnIsBrowserInitializedChanged;
                    var bnCaller = new CefBoundObject();
                    bnCaller.ScriptNotify += BoundObj_ScriptNotify;            
                    // The name must match CefSharp.BindObjectAsync('boundAsync') in the Gigya
                    // script, which calls notify on this object.
                    mBrowser.JavascriptObjectRepository.Register("boundAsync", bnCaller, true);

                    // mLoginUrl must be set here because OnIsBrowserInitializedChanged loads it as
                    // soon as the browser is ready.
                    mSFCCBaseUrl = ConnectionUrlBuilder.GetSFCCBaseUrl();
                    mLoginUrl = ConnectionUrlBuilder.GetLoginUrl();
                    YALog.AppLog.Instance.Trace($"@@@@ GigyaHiddenWindow - login url:{mLoginUrl}");
                    this.Content = mBrowser;
                }

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            } finally {
                YALog.AppLog.Instance.End();
            }

        }

        /// <summary>
        /// Takes "true" or "false" from the Gigya script or from DoRetailerLoginJS. Success needs
        /// both that message and a positive page check. On success, cookies are read on a worker
        /// thread and DialogResult is then set on the UI thread, which closes a window shown as a
        /// dialog.
        /// </summary>
        private async void BoundObj_ScriptNotify(string message) {

            // The polling runs before the message is looked at, so a "false" message can still
            // wait through the full polling time before the window closes.
            bool chkResult = await WaitLoadingLogin();

            // Only the exact string "true" counts; null or any other text is a failure.
            bool loginResult = "true".Equals(message);

            YALog.AppLog.Instance.Trace($"ログイン処理：完了 -> Result:{loginResult}");

            // ログイン状態の取得
            if (chkResult && loginResult) {
                mProcessPhase = LoginPhase.LoginCompleted;
                // Because the cookie read runs inside Task.Run, DialogResult has to be set back
                // through Dispatcher.Invoke.
                await Task.Run(async() => {
                    YALog.AppLog.Instance.Start("GetCookiesAsync()");
                    await GetCookiesAsync();
                    YALog.AppLog.Instance.End("GetCookiesAsync()");
                    this.Dispatcher.Invoke(() => {
                        YALog.AppLog.Instance.Trace("○○○○隠しWebViewを閉じる");
                        // Retailer 0 signs in without the store session, so only the other
                        // retailers need the session cookie for a success.
                        this.DialogResult = mRetailer == 0 || DwSid != null;
                    });
                });

            } else {
                mProcessPhase = LoginPhase.LoginFailed;
                YALog.AppLog.Instance.Error("ログイン状態の取得失敗");
                this.Dispatcher.Invoke((() => {
                    YALog.AppLog.Instance.Trace("●●●●隠しWebViewを閉じる");
                    this.DialogResult = false;
                }));

            }
        }

        /// <summary>
        /// ページ読み込み状態が変わったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnLoadingStateChangedAsync(object sender, LoadingStateChangedEventArgs e) {
            // Acts only when loading has finished, using the main frame's final URL.
            if (!e.IsLoading) {
                string lastUrl = e.Browser.MainFrame.Url;

                YALog.AppLog.Instance.Trace($"%%%%%%%%%%%%%%%%%%%% [{mProcessPhase}] Url:{lastUrl}");
                switch (mProcessPhase) {
                    case LoginPhase.ShowLoginArea:
                        // Example: in ShowLoginArea, a finished load of a URL containing
                        // "Login-Show" starts DoLogin. The scripts switch the phase to
                        // LoginWorking, so later loads, such as the page after the form is
                        // submitted, do not start the login again.
                        if (lastUrl.Contains("Login-Show")) {
                            // ログインする
                            await DoLogin();
                        }
                        break;
                    case LoginPhase.LoginWorking:
                        YALog.AppLog.Instance.Trace("ログイン処理中...");
                        break;
                    case LoginPhase.LoginCompleted:
                        break;
                }

            } else {
                YALog.AppLog.Instance.Trace("%%%%%%%%%%%%%%%%%%%% 読み込み中...");
            }
        }

        /// <summary>
        /// 偽装ブラウザの初期化が終了したら、OAuth認証Urlを開く。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e) {
            YALog.AppLog.Instance.Trace("@@@@ OnIsBrowserInitializedChanged");
            // The event fires on both transitions, so the phase is reset to None when the browser
            // stops being initialized.
            if (mBrowser.IsBrowserInitialized) {
                mBrowser.Load(mLoginUrl);
                mProcessPhase = LoginPhase.ShowLoginArea;
            } else {
                YALog.AppLog.Instance.Trace("ブラウザが初期化できていません...");
                mProcessPhase = LoginPhase.None;
            }
        }

        /// <summary>
        /// クッキーから認証情報を取得し、プロパティにセットする。
        /// </summary>
        /// <returns></returns>
        private async Task GetCookiesAsync() {
            try {
                YALog.AppLog.Instance.Start("--------------------------------");
                //リクエストURLのクッキーを取得する
                var cookieManager = Cef.GetGlobalCookieManager();
                if (cookieManager != null) {
                    // The second argument includes HttpOnly cookies in the visit.
                    var cookies = await cookieManager.VisitUrlCookiesAsync(mSFCCBaseUrl, true);
                    // SingleOrDefault throws if two cookies match; the catch below logs this and
                    // leaves both properties unchanged. The secure token is matched by its prefix.
                    var dwid = cookies.SingleOrDefault(m => m.Name.Equals("dwsid"));
                    var token = cookies.SingleOrDefault(m => m.Name.StartsWith("dwsecuretoken_"));

                    YALog.AppLog.Instance.Trace(dwid.Name);
                    YALog.AppLog.Instance.Trace(token?.Name);

                    // プロパティセット
                    DwSid = CookieUtil.CombineValue(dwid);
                    DwSecureToken = CookieUtil.CombineValue(token);


                } else {

                    //失敗した場合
                    YALog.AppLog.Instance.Error("●●●●失敗：Cookieが読み込めません");
                }

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);

            } finally {
                YALog.AppLog.Instance.End("----------------------------------");
            }
        }

        /// <summary>
        /// Checks once a second, up to 20 times, and returns as soon as CheckLoginStatusJS reports
        /// true. Example: if the marker appears on the third check, it returns true after about 3
        /// seconds; if it never appears, it returns false after about 20 seconds plus script time.
        /// </summary>
        private async Task<bool> WaitLoadingLogin() {
            bool checkResult = false;

            int count = 0;
            while (checkResult == false && count < 20) {
                await Task.Delay(1000);
                // checkResult is captured by the lambda and assigned before the awaited task
                // completes, so the loop condition sees the new value.
                await Task.Run(async () => {
                    // ログイン状態チェック
                    checkResult = await CheckLoginStatusJS();
                });
                count++;
            }

            return checkResult;
        }

        private async Task DoLogin() {
            // Retailer 0 uses the Gigya API, and retailers 1, 9 and 15 fill in the store's form.
            // Any other id only logs an error and sends no result, so nothing in this class then
            // sets DialogResult.
            switch (mRetailer) {
                case 0: //GA
                    await DoGigyaLoginJS();
                    break;
                case 1:
                case 9:
                case 15:
                    await DoRetailerLoginJS();
                    break;
                default:
                    YALog.AppLog.Instance.Error("●●●●ログイン失敗");
                    break;
            }

        }

        private async Task DoGigyaLoginJS() {
            try {
                YALog.AppLog.Instance.Start("DoGigyaLoginJS >>>>");
                mProcessPhase = LoginPhase.LoginWorking;

                // Cookieを全て削除
                await Cef.GetGlobalCookieManager().DeleteCookiesAsync();

                // The script defines a helper that binds boundAsync and then calls notify, and
                // gigya.accounts.login's callback sends 'true' when errorCode is 0 and 'false'
                // otherwise. The credentials are encoded so quotes and backslashes stay inside the
                // single-quoted literals.
                string javaScript =
                @"
                function cefSharpNotify(notifyString){
                    console.log(' >>>> CefSharpNotify >>>> ');
                    CefSharp.BindObjectAsync('boundAsync').then(()=>{
                        boundAsync.notify(notifyString);
                    });
                }

                gigya.accounts.login({ loginID:'" + HttpUtility.JavaScriptStringEncode(mUserName) + "',password:'" + HttpUtility.JavaScriptStringEncode(mPassword) + "',callback:(response)=>{" +
                @"    if(response.errorCode===0){
                            cefSharpNotify('true'); //認証OK
                        }else{
                            cefSharpNotify('false');//認証NG...
                        }
                    }
                });";

                // 実行
                await mBrowser.EvaluateScriptAsync(javaScript);

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            } finally {
                YALog.AppLog.Instance.End();
            }

        }

        private async Task DoRetailerLoginJS() {
            try {
                YALog.AppLog.Instance.Start("DoRetailerLoginJS >>>>");
                mProcessPhase = LoginPhase.LoginWorking;

                // Uses jQuery selectors to fill the username and password inputs, then clicks the
                // button named dwfrm_login_login.
                string javaScript = 
                @"$('div.username input.input-text').val('" + HttpUtility.JavaScriptStringEncode(mUserName) + @"');
                                $('div.password input.input-text').val('" + HttpUtility.JavaScriptStringEncode(mPassword) + "');"+
                                @"$('div.btnArea button[name=""dwfrm_login_login""]').click();";

                // 実行
                await mBrowser.EvaluateScriptAsync(javaScript);

                // Here the result comes from watching the URL rather than from a script callback.
                // It is passed straight to BoundObj_ScriptNotify, which is async void, so this
                // call returns without waiting for it.
                string result = CheckLoginResult();
                BoundObj_ScriptNotify(result);

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            } finally {
                YALog.AppLog.Instance.End();
            }


        }


        /// <summary>
        /// ログイン中か確認する
        /// </summary>
        /// <returns>ログインしている</returns>
        private async Task<bool> CheckLoginStatusJS() {
            bool result = false;

            try {
                YALog.AppLog.Instance.Start("CheckLoginStatusJS >>>>");
                mProcessPhase = LoginPhase.LoginWorking;

                // The script's value is its last expression, isLogin, which is true only when the
                // page HTML contains the logout list item after position 0.
                string javaScript = @"
                        var isLogin = false;if ($('html')[0].innerHTML.indexOf('<li class=""logout"">') > 0)
                        {
                            isLogin = true;
                        }
                        isLogin;
                        ";

                // 実行
                result = await mBrowser.EvaluateScriptAsync(javaScript).ContinueWith(t => (bool)(t.Result.Result ?? false));

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            } finally {
                YALog.AppLog.Instance.End();
            }
            return result;
        }

        /// <summary>
        /// Blocks the calling thread with Thread.Sleep and checks the main frame URL once a second,
        /// up to 20 times. Example: a URL containing "/account" gives "true"; "Login-LoginForm"
        /// stops early with "false"; neither after 20 checks, or an exception, also gives "false".
        /// </summary>
        private string CheckLoginResult() {
            bool result = false;

            try {
                YALog.AppLog.Instance.Start("CheckLoginResult >>>>");
                bool processFinish = false;
                int loopCnt = 0;
                while (processFinish == false && loopCnt < 20) {

                    loopCnt++;
                    Thread.Sleep(1000);

                    string urlString = mBrowser.GetMainFrame()?.Url;
                    // Login-LoginForm is tested first, so a failed post that returns to the form
                    // ends the wait early as a failure.
                    if (urlString.Contains("Login-LoginForm")) {
                        processFinish = true;
                    } else {
                        if (urlString.Contains("/account")) {
                            processFinish = true;
                            result = true;
                        }
                    }
                }

            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            } finally {
                YALog.AppLog.Instance.End();
            }
            return (result) ? "true" : "false";
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            YALog.AppLog.Instance.Trace("**** Window_ContentRendered ****");
        }

        private void Root_Loaded(object sender, RoutedEventArgs e) {
            YALog.AppLog.Instance.Start("**** chromium : Gigya ****");
        }

        private void Root_Unloaded(object sender, RoutedEventArgs e) {
            YALog.AppLog.Instance.End("**** chromium : Gigya ****");
        }
    }
}
