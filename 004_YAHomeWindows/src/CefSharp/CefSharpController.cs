/*
 * Wraps one CefSharp WPF browser as a process-wide singleton. Initialize sets up the Cef runtime
 * once, InitializeChromium creates the ChromiumWebBrowser and hooks its loading and input events,
 * and FinalizeChromium tears it down. Each finished page load runs OnLoadingStateChanged, which
 * takes the lower-cased URL path from GetAction and walks the cart flow: on the cart top it checks
 * login and items and polls the page for SaveIds; on payment, shipping and confirm pages it
 * decides the order button; on completion pages it polls for a completion marker and confirms the
 * order through WebApiController. The fields mCartCurrentPage, mEnterCartTopCount, mSaveIds and
 * mOrdered are written by the load handler and read by the polling loops and order methods. Most
 * page queries first call WaitAbleExecuteScript, which blocks up to about 2.5 seconds until
 * JavaScript can run.
 */
using CefSharp;
using CefSharp.Wpf;
using CefSharp.Wpf.Experimental;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.CefSharp.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using System.Windows;
using System.Windows.Input;
using YAHomeWindows.Helper;
using Timer = System.Timers.Timer;

namespace YAHomeWindows.CefSharp
{
    #region シングルトン クラス
    /// <summary>
    /// CefSharp Controller class：Singleton pattern
    /// </summary>
    public class CefSharpController
    {
        /// <summary>
        /// IME event handler
        /// </summary>
        private WpfImeKeyboardHandler mImeKeyHandler = null;

        // インスタンス変数
        /// <summary>
        /// Instance
        /// </summary>
        private static readonly CefSharpController mInstance = new CefSharpController();
        /// <summary>
        /// instance getter
        /// </summary>
        public static CefSharpController Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// ポスト処理用イベント
        /// </summary>
        public event EventHandler OnPostExcute;

        /// <summary>
        /// 画面の向き
        /// </summary>
        public RotateScreenType RotateScreen { get; private set; } = RotateScreenType.Vertical;

        /// <summary>
        /// ローディングが完了しているかどうか
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// CefSharpが初期化済みかどうか
        /// </summary>
        public bool Initialized { get; private set; }

        /// <summary>
        /// ブラウザコントロール
        /// </summary>
        public ChromiumWebBrowser Browser { get; private set; }

        /// <summary>
        /// SFCコントローラーの現在位置を取得しているかどうか
        /// </summary>
        private SFCCPageType mCartCurrentPage = SFCCPageType.None;

        /// <summary>
        /// オートローカル保存間隔(MS)
        /// </summary>
        public int LocalSaveInterval { get; set; } = 10000;

        /// <summary>
        /// ローカル保存用のタイマー
        /// </summary>
        private Timer mLocalSaveTimer = null;

        /// <summary>
        /// OSの種類
        /// </summary>
        private OSType mOSType = OSType.None;

        /// <summary>
        /// 保存方式判定IDセット用
        /// </summary>
        public string mSaveIds;

        /// <summary>
        /// Becomes true once OrderConfirmAsync gets a successful answer from the web API, and is
        /// reset to false each time the cart top page loads. While true, CallCartOrderEvent skips
        /// clicking submit and CompleteOrderAsync skips the completion log.
        /// </summary>
        private bool mOrdered = false;

        /// <summary>
        /// Counts cart top loads, incremented atomically in OnLoadingStateChanged.
        /// PrepareCheckComposing snapshots it and CheckTryGetSaveId stops polling once the live
        /// value differs, so a newer cart-top visit cancels an older polling loop.
        /// </summary>
        private int mEnterCartTopCount;

        /// <summary>
        /// constructor
        /// </summary>
        private CefSharpController()
        {
            // Starts at zero; afterwards only Interlocked.Increment changes it.
            mEnterCartTopCount = 0;
        }

        /// <summary>
        /// CefSharpの初期化処理を行います。
        /// </summary>
        public void Initialize()
        {
            YALog.AppLog.Instance.Start("@@@@ Cef Sharp Initialize @@@@");

            // IsInitialized is nullable and null counts as not initialized; Cef.Initialize runs
            // only when the runtime is not yet set up, so repeated calls do not re-initialize it.
            Initialized = Cef.IsInitialized.GetValueOrDefault();
            if (Initialized == false)
            {
                // The cache path is LocalApplicationData, then the executable name without
                // extension, then the retailer id, then cache, so each retailer id keeps its own
                // cache and cookies. For example, culture en-US gives Locale "en" from its parent
                // culture and AcceptLanguageList "en-US".
                string root = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                string id = RetailerInfoDataAccessor.Instance.RetailerId.ToString();
                CefSettings settings = new CefSettings
                {
                    CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), root, id, "cache"),
                    Locale = CultureInfo.CurrentCulture.Parent.ToString(),
                    AcceptLanguageList = CultureInfo.CurrentCulture.Name,
                    LogSeverity = LogSeverity.Disable,
                    PersistSessionCookies = true
                };

                // Requests on the https scheme are served through HttpsHandlerFactory with CORS
                // enabled; the scheme has to be registered on the settings before Cef.Initialize
                // consumes them.
                CefCustomScheme customScheme = new CefCustomScheme()
                {
                    SchemeName = "https",
                    SchemeHandlerFactory = new HttpsHandlerFactory(),
                    IsCorsEnabled = true
                };

                settings.RegisterScheme(customScheme);

                // 初期化
                Cef.Initialize(settings);
            }

            // Clearing the default gestures of the WPF back and forward commands keeps their keys
            // from navigating history; this runs on every call, even when Cef was already
            // initialized.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();

            YALog.AppLog.Instance.End("@@@@ Cef Sharp Initialize @@@@");
        }

        /// <summary>
        /// ChromiumWebBrowserを初期化します。
        /// </summary>
        public void InitializeChromium(OSType type)
        {
            // null チェック
            if (Browser == null)
            {
                YALog.AppLog.Instance.Start("@@@@ Initialized Chromium @@@@");

                mOSType = type;

                // ブラウザコントロールの生成
                Browser = new ChromiumWebBrowser();
                // The IME handler is built around this browser instance so IME-composed text
                // reaches the page.
                mImeKeyHandler = new WpfImeKeyboardHandler(Browser);
                Browser.WpfKeyboardHandler = mImeKeyHandler;
                Browser.MenuHandler = new InvalidateContextHandler();
                Browser.BrowserSettings.DefaultEncoding = "UTF-8";
                // WebGL is turned off, and pages without a declared charset decode as UTF-8.
                Browser.BrowserSettings.WebGl = CefState.Disabled;

                // ブラウザのイベントにハンドラ登録
                Browser.LoadingStateChanged += OnLoadingStateChanged;
                Browser.IsBrowserInitializedChanged += Browser_IsBrowserInitializedChanged;

                Browser.AllowDrop = true;
                // Preview down and preview up both go through Browser_MouseDown, which swallows
                // the side buttons before the browser sees them.
                Browser.PreviewMouseDown += Browser_MouseDown;
                Browser.PreviewMouseUp += Browser_MouseDown;
                // Ctrl with the wheel is swallowed here; together with SetZoomLevel(0) on each
                // finished load, the page stays at default zoom.
                Browser.PreviewMouseWheel += Browser_PreviewMouseWheel;
            }
            else
            {
                // Calling this again without FinalizeChromium in between only logs; the existing
                // browser and its handlers stay as they are.
                YALog.AppLog.Instance.Error("InitializeChromium Fail: Browser is not Null");
            }
        }

        /// <summary>
        /// ChromiumWebBrowserを破棄します。
        /// </summary>
        public void FinalizeChromium()
        {
            YALog.AppLog.Instance.Start("@@@@ Finalize Chromium @@@@");

            if (Browser != null)
            {
                // ブラウザのイベントのハンドラ登録解除
                Browser.LoadingStateChanged -= OnLoadingStateChanged;
                Browser.IsBrowserInitializedChanged -= Browser_IsBrowserInitializedChanged;
                Browser.PreviewMouseWheel -= Browser_PreviewMouseWheel;
                // After Dispose the property is nulled, so InitializeChromium can build a new
                // browser and the null checks elsewhere return early.
                Browser.Dispose();
                Browser = null;
            }

            // Resetting the page type makes a running SaveId poll stop at its next
            // CheckTryGetSaveId call.
            mCartCurrentPage = SFCCPageType.None;

            YALog.AppLog.Instance.End("@@@@ Finalize Chromium @@@@");
        }

        /// <summary>
        /// デベロッパーツールを表示します。
        /// </summary>
        public void ShowDevTools()
        {
            // Dev tools open only once a page has finished loading.
            if (Browser != null && IsLoaded)
            {
                Browser.ShowDevTools();
            }
        }
        #endregion

        #region Edit Page Check
        /// <summary>
        /// 編集が可能なページかどうかの確認を行います
        /// </summary>
        public bool IsEditPage()
        {
            bool result = false;

            try
            {
                // WaitAbleExecuteScript can block the caller for up to about 2.5 seconds; on false
                // the method returns false without running any script.
                if (WaitAbleExecuteScript() == true)
                {
                    // 編集可能なページは、アルバムの基本URLで始まります。
                    string baseUrl = WebApiUrlBuilder.GetBaseUrl();
                    // The base URL is matched as a substring of the address, so any address
                    // containing it passes this check.
                    if (Browser.Address.Contains(baseUrl))
                    {
                        // 対象ページの判定用
                        string script = "document.querySelector('#pageName').value;";

                        // .Result blocks the calling thread until the script finishes; a script
                        // error gives Success false and the result stays false.
                        var response = Browser.EvaluateScriptAsync(script).Result;
                        //  OK
                        if (response.Success)
                        {
                            string pageName = (string)response.Result;
                            YALog.AppLog.Instance.Trace("PageName:" + pageName);
                            // Only Tutorial, CoverEdit and FinalPreview are excluded; any other
                            // value, including an empty or null name, counts as editable.
                            if (pageName != "Tutorial" && pageName != "CoverEdit" && pageName != "FinalPreview")
                            {
                                // editableエリアのある対象ページは現在...PhotoPreview、Root
                                //  編集対象のページ
                                result = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }

            return result;
        }
        #endregion

        #region タッチスクロール対応
        /// <summary>
        /// 上部コントローラーの活性状態を確認するために必要な実行メソッド
        /// </summary>
        public bool CallJS_TopBtnEnable()
        {
            bool result = false;

            try
            {
                if (WaitAbleExecuteScript() == true)
                {
                    string script = "topBtnEnable_PC();";

                    // .Result blocks; topBtnEnable_PC has to return a boolean, because a null or
                    // non-bool result makes the cast throw and the catch returns false.
                    var response = Browser.EvaluateScriptAsync(script).Result;
                    //  OK
                    if (response.Success)
                    {
                        result = (bool)response.Result;
                        YALog.AppLog.Instance.Trace($"Enabled:{result}");
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }

            return result;
        }

        /// <summary>
        /// ページ上部中央へ移動するメソッドが必要な場合に使います
        /// </summary>
        public void CallJS_WindowsTop()
        {
            try
            {
                if (WaitAbleExecuteScript() == true)
                {
                    string script = "windowsTop_PC();";

                    // ExecuteScriptAsync neither waits for nor returns the script result, so
                    // errors inside windowsTop_PC are not seen here.
                    Browser.ExecuteScriptAsync(script);
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }
        }
        #endregion

        #region SFCC通信
        /// <summary>
        /// [cart/]カートに商品が入っているかどうかの確認を非同期で行います。
        /// </summary>
        public async Task<bool> CallJS_CheckCartItemAsync()
        {
            YALog.AppLog.Instance.Start("CallJS_CheckCartItemAsync");

            bool isItemExist = false;

            try
            {
                if (WaitAbleExecuteScript() == true)
                {
                    // 編集中のページでは、スタッフページへのリンクが含まれるので、chromiumの[address]では判定できません。
                    // ページを判定するフラグのみを取得するスクリプトを作成
                    string script = "var itemExist = false;" +
                                    "var imgLength = $('.previewOpen img').length;" +
                                    "if (imgLength > 0)" +
                                    "{" +
                                        "itemExist = true}itemExist;";

                    // The script's last expression is its value: true when at least one img sits
                    // inside a .previewOpen element, using the page's jQuery. Example: three
                    // preview images give length 3 and true; none gives false. A faulted
                    // evaluation or a null result makes t.Result or the bool cast throw, which the
                    // catch turns into false.
                    isItemExist = await Browser.EvaluateScriptAsync(script).ContinueWith(t =>
                    {
                        // OK
                        dynamic result = t.Result.Result;

                        return (bool)result;
                    });
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }

            return isItemExist;
        }

        /// <summary>
        /// SaveIdを取得していできるようメソッドを確保します。
        /// </summary>
        public async Task<bool> CallJS_SetMethodForGetSaveIdAsync()
        {
            YALog.AppLog.Instance.Start("CallJS_SetMethodForGetSaveIdAsync");

            bool isSetting = false;

            try
            {
                if (WaitAbleExecuteScript() == true)
                {
                    // Defines a global getSaveId() in the page that joins, with commas, everything
                    // after the first "SaveId=" in the currentSrc of each matching preview image.
                    // Example: sources ending in SaveId=A1 and SaveId=B2 give "A1,B2"; with no
                    // matching image it returns an empty string, not null.
                    string scriptMethod = "function getSaveId(){\r\n                        " +
                        "var ids = '';" +
                        "let imgLength = $('.previewOpen img[src*=\"SaveId=\"]').length;" +
                        "if (imgLength > 0)" +
                        "{" +
                            "$('.previewOpen img[src*=\"SaveId=\"]').each(function(i, obj)" +
                            "{" +
                                "let url = obj.currentSrc;" +
                                "ids += url.split('SaveId=')[1];" +
                                "if (i != imgLength - 1)" +
                                "{" +
                                    "ids += ',';" +
                                "}" +
                            "});" +
                        "}" +
                        "return ids;" +
                    "}";
                    // The response is not inspected, so isSetting becomes true whenever evaluation
                    // completes without an exception.
                    await Browser.EvaluateScriptAsync(scriptMethod);
                    isSetting = true;
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }

            return isSetting;
        }

        /// <summary>
        /// SFCCで設置した取得メソッドを使ってSaveIdsを文字列で取得します。
        /// </summary>
        public async Task<string> CallJS_GetConnectedSaveIdAsync()
        {
            string saveIds = null;

            try
            {
                // This method does not wait through WaitAbleExecuteScript; it returns null at once
                // when the browser is missing or still loading.
                if (Browser != null && IsLoaded == true)
                {
                    // 編集中のページでは、スタッフページへのリンクが含まれるので、chromiumの[Address]では判定できません。
                    // ページを判定するフラグのみを取得するスクリプトを作成
                    string scriptGet = "getSaveId()";

                    // If getSaveId is undefined or the script fails, the result is null and is
                    // logged as an error. An empty string from a page without matching images is
                    // not null, so it still ends the polling in PrepareCheckComposing.
                    saveIds = await Browser.EvaluateScriptAsync(scriptGet).ContinueWith(t =>
                    {
                        // OK
                        dynamic result = t.Result.Result;

                        return (string)result;
                    });

                    if(saveIds != null)
                    {
                        YALog.AppLog.Instance.Info("SaveIds:" + saveIds);
                    }
                    else
                    {
                        YALog.AppLog.Instance.Error("●●●●SaveIdsが取得できませんでした");
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }

            return saveIds;
        }

        /// <summary>
        /// 【支払方法選択】FT注文用フォームの実行
        /// </summary>
        public void CallJS_ClickOrderConfirmButton()
        {
            try
            {
                YALog.AppLog.Instance.Start("");

                if (WaitAbleExecuteScript() == true)
                {
                    // Clicks every button named submit through jQuery, fired without waiting for
                    // the script result.
                    string script = "$('button[name=\"submit\"]').click();";

                    Browser.ExecuteScriptAsync(script);
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
            }
            finally
            {
                YALog.AppLog.Instance.End("");
            }
        }
        #endregion

        #region Browserイベント
        /// <summary>
        /// ブラウザコンポーネントを読み込んだ際のイベントです。
        /// </summary>
        /// <param name="e"></param>
        private async void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            // Runs for both the start and the end of each load; only the end (IsLoading false)
            // drives the cart flow, and each page branch returns right after it is handled, so one
            // load matches at most one page type.
            YALog.AppLog.Instance.Start("%%%%%%%%%%%%%%%%%%%% OnLoadingStateChanged");

            // 読み込み度に表示されるウィンドウを非表示
            PageController.Instance.HideCartButton();

            //読み込んでいる最中にツールバーに表示するアドレスを設定する
            if (!e.IsLoading)
            {
                // IsLoaded is set before the awaited checks below, because WaitAbleExecuteScript
                // and CheckLoginStatusJS refuse to run while it is false.
                IsLoaded = true;
                // ズーム倍率を初期化
                Browser.SetZoomLevel(0);

                string action = GetAction();
                YALog.AppLog.Instance.Trace($"読み込み完了!! - action:{action} ");

                if (string.IsNullOrEmpty(action))
                {
                    YALog.AppLog.Instance.Trace($"######## Actionが指定されていないためスルーします...");
                    return;
                }

                // SFCCへの遷移とその初期化
                if (ConnectionUrlBuilder.IsCartPage(action))
                {
                    // Entering the cart top clears mOrdered, so a new order in the same session
                    // can be confirmed and logged again.
                    mOrdered = false;

                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - カートトップページ:{action}");

                    // The page type is set before any await, because CheckTryGetSaveId and
                    // PrepareCheckComposing compare against CartTop, and a later load that changes
                    // it cancels the SaveId polling.
                    mCartCurrentPage = SFCCPageType.CartTop;

                    // カート商品トップに入ってきた回数を加算
                    Interlocked.Increment(ref mEnterCartTopCount);

                    // Both results are awaited before the combined test, so the non-short-circuit
                    // & behaves like && here.
                    bool isLogin = await CheckLoginStatusJS();

                    // 遷移したページにカート商品があるか確認
                    bool isExistItem = await CallJS_CheckCartItemAsync();
                    // PrepareCheckComposing is started without being awaited, so the top and
                    // add-order buttons below appear while SaveId polling still runs behind the
                    // wait wall.
                    if (isLogin & isExistItem)
                    {
                        // SaveID取得準備
                        PrepareCheckComposing();
                    }
                    else
                    {
                        YALog.AppLog.Instance.Trace($"Login: {isLogin} && ExistItem {isExistItem}");
                    }

                    // カートページ初回遷移時にボタンを表示する
                    PageController.Instance.ShowTopAndAddOrderButton();

                    return;
                }
                if (ConnectionUrlBuilder.IsPaymentMethodPage(action))
                {
                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - 支払選択ページ:{action}");

                    // Reaching payment selection with no SaveIds shows the Resources.ID008_01
                    // error, deletes local data and moves to the top page; the page type is not
                    // updated in that case.
                    if (mSaveIds == null)
                    {
                        YALog.AppLog.Instance.Error("●●●●SaveIdの未取得");
                        string eMessageA = Resources.ID008_01;
                        DialogController.Instance.ShowErrorDialog(eMessageA);
                        PageController.Instance.DeleteLocalDataAndMoveTopPage();
                        return;
                    }

                    mCartCurrentPage = SFCCPageType.PaymentMethod;

                    CheckShowOrderComfirmBtn();
                    return;
                }
                if (ConnectionUrlBuilder.IsShippingMethodPage(action))
                {
                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - 配送選択ページ:{action}");

                    // Same SaveId guard as the payment page; the shipping page only records its
                    // page type and does no button check.
                    if (mSaveIds == null)
                    {
                        YALog.AppLog.Instance.Error("●●●●SaveIdの未取得");
                        string eMessageA = Resources.ID008_01;
                        DialogController.Instance.ShowErrorDialog(eMessageA);
                        PageController.Instance.DeleteLocalDataAndMoveTopPage();
                        return;
                    }

                    mCartCurrentPage = SFCCPageType.ShippingMethod;

                    return;
                }
                // The confirm page skips the SaveId guard and goes straight to the button check.
                if (ConnectionUrlBuilder.IsOrderConfirmPage(action))
                {
                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - 注文内容確認ページ:{action}");

                    mCartCurrentPage = SFCCPageType.OrderConfirm;

                    //  0件表示は非表示、コンポーザーかどうかで表示を決定
                    CheckShowOrderComfirmBtn();
                    return;
                }
                // Completion pages raise the wait wall and start CompleteOrderAsync without
                // awaiting it; that method hides the wall in its finally block.
                if (ConnectionUrlBuilder.IsOrderCompletePage(action))
                {
                    YALog.AppLog.Instance.Info($"######## SFCC Cart - 注文完了ページ:{action}");

                    mCartCurrentPage = SFCCPageType.OrderComplete;

                    //  上ボタンと待機ウォールは表示開始
                    PageController.Instance.ShowTopButton();
                    WaitWallController.Instance.ShowWaitWall();

                    // SaveIdが得られた状態で画面を遷移したら、注文を送信する。
                    CompleteOrderAsync();
                    return;
                }
                // This completion page is handled exactly like the plain completion page.
                if (ConnectionUrlBuilder.IsOrderComplete3dsPage(action))
                {
                    YALog.AppLog.Instance.Info($"######## SFCC Cart - クレジットカード（3DS）決済完了ページ:{action}");

                    mCartCurrentPage = SFCCPageType.OrderComplete;

                    //  上ボタンと待機ウォールは表示開始
                    PageController.Instance.ShowTopButton();
                    WaitWallController.Instance.ShowWaitWall();

                    // SaveIdが得られた状態で画面を遷移したら、注文を送信する。
                    CompleteOrderAsync();
                    return;
                }
                // Another completion address with the same handling: page type OrderComplete, wait
                // wall, then CompleteOrderAsync.
                if (ConnectionUrlBuilder.IsRakutenPaymentOrderSubmitPage(action))
                {
                    YALog.AppLog.Instance.Info($"######## SFCC Cart - 楽天決済注文完了ページ:{action}");

                    mCartCurrentPage = SFCCPageType.OrderComplete;

                    //  上ボタンと待機ウォールは表示開始
                    PageController.Instance.ShowTopButton();
                    WaitWallController.Instance.ShowWaitWall();

                    // SaveIdが得られた状態で画面を遷移したら、注文を送信する。
                    CompleteOrderAsync();
                    return;
                }
                // This failure page is handled like the error page: page type Error and the top
                // button, with no order step.
                if (ConnectionUrlBuilder.IsRakutenPaymentOrderFailPage(action))
                {
                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - 楽天決済注文失敗ページ:{action}");

                    mCartCurrentPage = SFCCPageType.Error;

                    //  上ボタンは表示開始で完了
                    PageController.Instance.ShowTopButton();
                    return;
                }
                // Same completion handling as the other completion addresses.
                if (ConnectionUrlBuilder.IsDPaymentOrderSubmitPage(action))
                {
                    YALog.AppLog.Instance.Info($"######## SFCC Cart - D払い注文完了ページ:{action}");

                    mCartCurrentPage = SFCCPageType.OrderComplete;

                    //  上ボタンと待機ウォールは表示開始
                    PageController.Instance.ShowTopButton();
                    WaitWallController.Instance.ShowWaitWall();

                    // SaveIdが得られた状態で画面を遷移したら、注文を送信する。
                    CompleteOrderAsync();
                    return;
                }
                // Error pages only set the Error type and show the top button.
                if (ConnectionUrlBuilder.IsErrorPage(action))
                {
                    YALog.AppLog.Instance.Trace($"######## SFCC Cart - エラーページ:{action}");

                    mCartCurrentPage = SFCCPageType.Error;

                    //  上ボタンは表示開始で完了
                    PageController.Instance.ShowTopButton();
                    return;
                }

                // 現在地をカートページから外す
                mCartCurrentPage = SFCCPageType.None;

                // Any path that is not a cart page reaches here with the page type cleared, which
                // also cancels a pending SaveId poll. The case labels are lower case because
                // GetAction lower-cases the path.
                switch (action)
                {
                    // ローカル保存を行うページ
                    case "/front2/screen/start":
                    case "/front2/screen/restore":
                    case "/front2/screen/localrestore":
                        // StartLocalSave does nothing when its timer already exists, so revisiting
                        // these screens does not add timers.
                        YALog.AppLog.Instance.Trace($"%%%%%%%% ローカル保存開始");
                        // ローカル保存を開始
                        StartLocalSave();
                        break;
                    case "/appcollab/v2/cartin":
                    case "/appcollab/ya-kt2/cartin":
                        // カートデータが存在し、カートデータの読み込みが完了してる場合
                        YALog.AppLog.Instance.Trace($"%%%%%%%% OnPostExcute");
                        // The cart-in paths raise OnPostExcute; with no subscriber nothing
                        // happens.
                        if (OnPostExcute != null)
                        {
                            OnPostExcute(this, System.EventArgs.Empty);
                        }
                        break;
                }
            }
            else
            {
                // While IsLoaded is false, WaitAbleExecuteScript waits and the CallJS notify
                // methods spin until the next load ends.
                IsLoaded = false;
                //ロード中に表示するメッセージ
                YALog.AppLog.Instance.Trace($"読み込み中...");
            }
        }

        /// <summary>
        /// 画面の遷移確認  [/checkout/paymentmethod]  or [/checkout/shippingmethod]を行います。
        /// </summary>
        private async void CheckShowOrderComfirmBtn()
        {
            // 確定ボタンの状態を確認
            bool isOrder = await DoCheckOrderComfirmJs();

            // With no submit button nothing changes and the order button keeps its previous state;
            // with one, UploadPhotoController.IsAllCompleted picks show or hide.
            if (isOrder == true)
            {
                // 全ての画像保存が完了してた場合に注文ボタンを出す。
                if (UploadPhotoController.Instance.IsAllCompleted == true)
                {
                    PageController.Instance.ShowOrderConfirmButton(); //true
                }
                else
                {
                    PageController.Instance.HiddenOrderConfirmButton(); //false
                }
            }
        }

        /// <summary>
        /// ローカル保存を開始
        /// </summary>
        public void StartLocalSave()
        {
            YALog.AppLog.Instance.Trace("◇◇◇◇ StartLocalSave ◇◇◇◇");

            // タイマーが生成されていない場合
            if (mLocalSaveTimer == null)
            {
                // タイマーを生成
                mLocalSaveTimer = new System.Timers.Timer(this.LocalSaveInterval);
                // System.Timers.Timer raises Elapsed on a thread-pool thread and repeats every
                // LocalSaveInterval milliseconds (10000 by default); a later change to
                // LocalSaveInterval does not affect a running timer.
                mLocalSaveTimer.Elapsed += LocalSaveTimer_Elapsed;
                mLocalSaveTimer.Start();
            }
        }

        /// <summary>
        /// ローカル保存を停止
        /// </summary>
        public void StopLocalSave()
        {
            YALog.AppLog.Instance.Trace("◆◆◆◆ StopLocalSave ◆◆◆◆");

            // タイマーが生成されている場合
            if (mLocalSaveTimer != null)
            {
                // タイマーを停止
                mLocalSaveTimer.Stop();
                // Unhooking and nulling the timer lets a later StartLocalSave build a fresh one
                // with the current LocalSaveInterval.
                mLocalSaveTimer.Elapsed -= LocalSaveTimer_Elapsed;
                mLocalSaveTimer = null;
            }
        }

        /// <summary>
        /// カートアイテムが存在した場合にSaveIdsを取得することを確認します。
        /// </summary>
        public async Task PrepareCheckComposing()
        {
            //待機ウォールを表示
            WaitWallController.Instance.ShowWaitWall();

            try
            {
                YALog.AppLog.Instance.Start("");

                // Old SaveIds are cleared so a value from an earlier visit cannot reach the
                // payment and shipping guards.
                mSaveIds = null;

                // Snapshot of the cart-top entry count; if another cart-top load increments the
                // field, CheckTryGetSaveId returns false and this loop ends.
                int tryCount = mEnterCartTopCount;
                int count = 0;
                
                // getSaveId has to exist in the page before polling; if defining it fails, the
                // loop is skipped and the failure branch below runs.
                bool isSet = await CallJS_SetMethodForGetSaveIdAsync();
                // Polls at most 10 times, while still on the cart top from the same visit.
                // Example: ids appear on the third call, so count is 3 and the loop breaks; if
                // none ever appear, count reaches 10 and CheckTryGetSaveId ends the loop.
                while (isSet && CheckTryGetSaveId(count, tryCount) == true)
                {
                    YALog.AppLog.Instance.Info($"SaveIdsを取得しています...遷移回数:{tryCount}, 試行回数:{count}");
                    mSaveIds = await CallJS_GetConnectedSaveIdAsync();

                    count++;

                    if (mSaveIds != null)
                    {
                        break;
                    }
                    // Waits one second between tries by blocking the current thread.
                    Task.Delay(1000).Wait();
                }

                // SaveIdを取得前に画面遷移する場合がある
                if (mCartCurrentPage != SFCCPageType.CartTop)
                {
                    // Leaving the cart top during polling ends quietly, without the error dialog.
                    YALog.AppLog.Instance.Info("●●●●SaveId取得前に画面遷移しました...");
                    return;
                }

                // The error path runs only after 10 tries or when getSaveId could not be defined;
                // a loop cut short by a newer cart-top entry, with mSaveIds still null, reaches
                // neither branch.
                if (mSaveIds != null)
                {
                    YALog.AppLog.Instance.Info("○○○○SaveIdの取得に成功しました" + mSaveIds);
                }
                else if(count >= 10 || isSet == false)
                {
                    YALog.AppLog.Instance.Error("●●●●SaveIdの取得に失敗しました...");
                    string eMessageA = Resources.ID008_01;
                    DialogController.Instance.ShowErrorDialog(eMessageA);
                    PageController.Instance.DeleteLocalDataAndMoveTopPage();
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            finally
            {
                // The wait wall is hidden on every exit, including the early return above.
                WaitWallController.Instance.HideWaitWall();
                YALog.AppLog.Instance.End("");
            }
        }

        /// <summary>
        /// 遷移先アドレスを取得
        /// </summary>
        private string GetAction()
        {
            //遷移先アドレスを格納する変数
            string action = string.Empty;

            try
            {
                //アドレス全体を格納
                string uriStr = Browser?.GetMainFrame()?.Url ?? string.Empty;

                if (!string.IsNullOrEmpty(uriStr))
                {
                    // new Uri throws on a relative or malformed address; the catch logs it and the
                    // method returns an empty string.
                    Uri uri = new Uri(uriStr);

                    // Only the path is kept, lower-cased; query and fragment are dropped.
                    action = uri.AbsolutePath.ToLower();

                    YALog.AppLog.Instance.Trace($"%%%% GetAction -> uri:{uri}");
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }

            return action;
        }

        /// <summary>
        /// ローカル保存タイマーのイベント
        /// </summary>
        private void LocalSaveTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // ローカルデータを出力
            OutputLocalSaveDataAsync();
        }

        /// <summary>
        /// ローカルに保存するデータを出力
        /// </summary>
        public async Task OutputLocalSaveDataAsync()
        {
            // スクリプト実行可能か
            if (WaitAbleExecuteScript() == true)
            {
                // Runs from the timer thread, so WaitAbleExecuteScript can block that thread up to
                // about 2.5 seconds per tick.
                dynamic localSaveData;

                try
                {
                    // 一時保存データを取得
                    string saveData = await Browser.EvaluateScriptAsync("getLocalSaveData();").ContinueWith(t =>
                    {
                        // OK
                        dynamic result = t.Result.Result;

                        return (string)result;
                    });

                    // A null or empty result from getLocalSaveData leaves the settings untouched
                    // until a later tick.
                    if (string.IsNullOrEmpty(saveData) == true)
                    {
                        YALog.AppLog.Instance.Trace("@@@@ 一時保存待機中... @@@@");
                        return;
                    }

                    // オブジェクトに変換
                    localSaveData = JsonConvert.DeserializeObject(saveData);

                    // SaveDataプロパティを取得
                    var SaveData = localSaveData["SaveData"];

                    // 一時保存情報を登録
                    UserSettingsAccessor.Instance.Settings.AlbumId = SaveData["AlbumId"];
                    // The JSON is read as an object with SaveData (holding AlbumId and ProductId),
                    // TutorialStatus, CoverImageId and SaveDataTitle. SaveData and TutorialStatus
                    // are stored as re-serialized JSON text, the others through dynamic
                    // conversion; a value that does not convert throws into the catch after the
                    // earlier settings were already assigned.
                    UserSettingsAccessor.Instance.Settings.ProductId = SaveData["ProductId"];
                    UserSettingsAccessor.Instance.Settings.LocalSaveData = JsonConvert.SerializeObject(SaveData);
                    UserSettingsAccessor.Instance.Settings.TutorialStatus = JsonConvert.SerializeObject(localSaveData["TutorialStatus"]);
                    UserSettingsAccessor.Instance.Settings.CoverImageId = localSaveData["CoverImageId"];

                    UserSettingsAccessor.Instance.Settings.SaveDataTitle = localSaveData["SaveDataTitle"];

                    // 日付データの作成を追加
                    UserSettingsAccessor.Instance.Settings.SaveDate = DateTime.Now;
                    // SaveDate takes local time, then SaveTempSaveData persists the settings.
                    UserSettingsAccessor.Instance.SaveTempSaveData();

                    YALog.AppLog.Instance.Trace("@@@@ 一時保存しました @@@@");
                }
                catch (Exception ex)
                {
                    YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
                }
            }
        }

        /// <summary>
        /// 注文イベントを実行するメソッド
        /// </summary>
        public void CallCartOrderEvent()
        {
            YALog.AppLog.Instance.Start($"========== Ordered:{mOrdered}");

            // Once an order is confirmed, further requests only drop the wait wall and return
            // without clicking submit.
            if (mOrdered)
            {
                YALog.AppLog.Instance.Trace($"注文済:スキップ...");

                WaitWallController.Instance.HideWaitWall();
                return;
            }
            else
            {
                CallJS_ClickOrderConfirmButton();
            }

            YALog.AppLog.Instance.End("==========");
        }

        /// <summary>
        /// SFCCの完了処理を非同期で行います。
        /// </summary>
        public async Task CompleteOrderAsync()
        {
            try
            {
                YALog.AppLog.Instance.Start("==========");

                // 注文完了ページの出現検知と処理
                bool isOrderComplete = await DoCheckOrderComplete();

                // The completion log is sent only while mOrdered is false; OrderConfirmAsync is
                // called whenever the marker is found and returns early if an earlier success
                // already cleared mSaveIds.
                if (isOrderComplete == true)
                {
                    if (mOrdered == false)
                    {
                        FirebaseLogAccessor.Instance.SendOrderCompleteLog();
                    }

                    YALog.AppLog.Instance.Info("○○○○SFCC側注文確定:成功");

                    await OrderConfirmAsync();
                }
                else
                {
                    // Reached when the marker was not found within 10 checks or scripting was
                    // unavailable.
                    YALog.AppLog.Instance.Error("●●●●SFCC側注文確定:失敗...");
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            finally
            {
                // Hides the wait wall raised by the completion branches, whether confirmation
                // succeeded, failed or threw.
                WaitWallController.Instance.HideWaitWall();

                YALog.AppLog.Instance.End("==========");
            }
        }

        /// <summary>
        /// 注文確定をするイベントの処理
        /// </summary>
        public async Task OrderConfirmAsync()
        {
            try
            {
                YALog.AppLog.Instance.Start($"========== Ordered:{mOrdered}");

                // SaveIds are required; a successful confirmation nulls them, so a second call for
                // the same order stops here.
                if (mSaveIds == null)
                {
                    YALog.AppLog.Instance.Error("○○○○注文確定:失敗 mSaveIds is null. order confirmation not call.");
                    return;
                }

                // The value is copied first so the API call is not affected if mSaveIds is reset
                // while awaiting.
                string saveIds = mSaveIds;

                LoginInfo info = UserSettingsAccessor.Instance.Settings.UserInfo.Login;

                // Sends the comma-joined SaveIds with the stored login info.
                bool result = await WebApiController.Instance.OrderConfirmAsync(saveIds, info);

                if (result == true)
                {
                    string ids = mSaveIds;
                    // mOrdered true plus mSaveIds null mark the order done: CallCartOrderEvent
                    // stops clicking submit, and the next completion skips both the log and the
                    // confirmation.
                    mOrdered = true;
                    mSaveIds = null;
                    YALog.AppLog.Instance.Info($"○○○○注文確定:成功 Ordered:{mOrdered} saveIds: {ids}");
                }
                else
                {
                    // On failure mSaveIds and mOrdered stay unchanged, so a later completion can
                    // try again.
                    YALog.AppLog.Instance.Error("●●●●注文確定:失敗 SaveIds:" + mSaveIds);
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            finally
            {
                YALog.AppLog.Instance.End("==========");
            }
        }

        /// <summary>
        /// SFCCのカートページかどうか判定
        /// </summary>
        public bool IsCartPage()
        {
            try
            {
                // Chromeの存在チェック
                if (Browser != null && IsLoaded == true)
                {
                    // Case-sensitive substring match, so for example "/appcollab/v2/cartin" also
                    // counts because it contains "/cart".
                    if (Browser.Address.Contains("/cart"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            return false;
        }
        #endregion

        #region JS確認
        /// <summary>
        /// exewaitable for Executing JavaScript
        /// </summary>
        /// <returns></returns>
        private bool WaitAbleExecuteScript()
        {
            YALog.AppLog.Instance.Info("WaitAbleExecuteScript Start");

            // Chromeが生成されており、ローディングの時点でReadyに達しない場合は５回確認
            int count = 0;//0.5sec*5=2.5sec
            // Loops until the browser exists, the last load has finished and the main frame can
            // run JavaScript, checking up to five times with 500 ms waits. Example: ready after
            // two waits gives count 2 and true; not ready within the five waits gives count 5 and
            // false after about 2.5 seconds.
            while (Browser == null || IsLoaded == false || Browser.CanExecuteJavascriptInMainFrame == false)
            {
                if (count >= 5)
                {
                    break;
                }

                count++;
                // The wait blocks the calling thread rather than yielding.
                Task.Delay(500).Wait();
            }

            // ５回確認して無理な場合
            if (count >= 5)
            {
                YALog.AppLog.Instance.Error($"JavaScript実行環境が整う前に処理が終了しました。ブラウザの状態を確認してください。");
                return false;
            }
            else
            {
                YALog.AppLog.Instance.Info($"JavaScript実行環境が整いました。 count:{count}"); ;
                return true;
            }
        }

        /// <summary>
        /// ポップアップの表示状態を確認します。
        /// </summary>
        public async Task<bool> DoCheckViewOverRayBgJs()
        {
            try
            {
                YALog.AppLog.Instance.Trace("@@@@ SFCCポップアップのチェック @@@@");

                if (WaitAbleExecuteScript() == true)
                {
                    //  ポップアップ内のoverRayBgを確認
                    string script = @"
                        var ableClick = true;
                        if (!$('#overRayBg').hasClass('open')){
                            ableClick = false;
                        }
                        ableClick;
                    ";

                    bool ableClick = await Browser.EvaluateScriptAsync(script).ContinueWith(t =>
                    {
                        // OK
                        dynamic result = t.Result.Result;

                        return (bool)(result ?? false);
                    });

                    return !ableClick;
                }
                return false;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
                return false;
            }
        }

        /// <summary>
        /// 【注文完了】SFCCの遷移状態から注文確定を行います。
        /// </summary>
        public async Task<bool> DoCheckOrderComplete()
        {
            try
            {
                YALog.AppLog.Instance.Info("@@@@ SFCC注文確定ボタン遷移状態のチェック @@@@");

                if (WaitAbleExecuteScript() == true)
                {
                    YALog.AppLog.Instance.Info("@@@@ AbleExecuteScript true @@@@");

                    int count = 0;
                    bool isOrderComplete = false;

                    // Looks for a .ledeComplete element up to 10 times, blocking one second after
                    // each miss. Example: found on the fourth check returns true after three
                    // waits; never found gives false after 10 checks and about 10 seconds.
                    do
                    {
                        // 注文完了ボタンが押せるかどうかを確認
                        isOrderComplete = await Browser.EvaluateScriptAsync(@"
                        var isOk = false;
                        if ($('.ledeComplete').length){
                            isOk = true;
                        }
                        isOk;
                        ").ContinueWith(t =>
                        {
                            // OK
                            dynamic result = t.Result.Result;

                            // A null script result counts as not complete instead of throwing.
                            return (bool)(result ?? false);
                        });

                        if (isOrderComplete == false)
                        {
                            YALog.AppLog.Instance.Info($"注文確定結果が取得できませんでした。 count:{count}");
                            Task.Delay(1000).Wait();
                            count += 1;
                        }
                    } while (isOrderComplete == false && count < 10);

                    if (isOrderComplete == false)
                    {
                        YALog.AppLog.Instance.Error("注文確定結果が取得できませんでした。");
                    }

                    return isOrderComplete;
                }

                YALog.AppLog.Instance.Info("@@@@ AbleExecuteScript false @@@@");

                return false;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
                return false;
            }
        }

        /// <summary>
        /// 【支払方法選択】【配送方法選択】JavaScriptによって状態からボタンの表示可非を確認するメソッド
        /// </summary>
        public async Task<bool> DoCheckOrderComfirmJs()
        {
            try
            {
                YALog.AppLog.Instance.Trace("@@@@ 支払方法選択画面注文ボタンチェック @@@@");

                if (WaitAbleExecuteScript() == true)
                {
                    //  支払方法選択画面から注文ボタンが押せるかどうか
                    //  郵便局受け取りのみの制限がはいると支払方法選択画面の注文ボタンが表示されない
                    string script = @"
                        var isOrder = false;
                        if ($('button[name=""submit""]').length){
                        isOrder = true;
                        }
                        isOrder;
                    ";

                    return await Browser.EvaluateScriptAsync(script).ContinueWith(t =>
                    {
                        // OK
                        dynamic result = t.Result.Result;

                        return (bool)(result ?? false);
                    });
                }

                return false;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "JavaScriptとの連携をご確認ください。");
                return false;
            }
        }
        #endregion

        #region イベント関連
        /// <summary>
        /// ブラウザ起動時に呼ばれるViewの再描画処理
        /// Browserの初期化確認
        /// </summary>
        private void Browser_IsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only logs the change.
            YALog.AppLog.Instance.Start("%%%%%%%%%%%%%%%%%%%% IsBrowserInitializedChanged");
        }

        /// <summary>
        /// マウスの拒絶処理
        /// </summary>
        private void Browser_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // XButton1 and XButton2 are the mouse side buttons; handling them in the preview phase
            // keeps them from reaching the browser, where they would go back or forward.
            if (e.ChangedButton == MouseButton.XButton1 || e.ChangedButton == MouseButton.XButton2)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// マウスの拒絶処理
        /// </summary>
        private void Browser_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same side-button filter as Browser_MouseDown.
            if (e.ChangedButton == MouseButton.XButton1 || e.ChangedButton == MouseButton.XButton2)
            {
                e.Handled = true;
            }
        }

        private void Browser_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Ctrl with the wheel would zoom the page; handling the event blocks that.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // 開いているウィンドウの拡大化無効処理
                e.Handled = true;
            }
        }
        #endregion

        //FT用のスクリプト子
        [Obsolete("廃止")]
        public void DoPostRequest(string url, string data)
        {
            // Does nothing until a page has finished loading.
            if (Browser != null && IsLoaded == true)
            {
                YALog.AppLog.Instance.Start($"+-----------------------------+ url:{url} data:{data}");
                
                // FT注文用
                var mFrame = Browser.GetMainFrame();

                // Passing true initializes PostData so AddData can append the body before
                // LoadRequest navigates the main frame with this POST.
                var request = mFrame.CreateRequest(true);

                request.Method = "POST";
                request.Url = url;

                request.PostData.AddData(data);

                mFrame.LoadRequest(request);
            }
        }

        #region ChromiumWebBrowser
        /// <summary>
        /// ブラウザの初期化を待ってアドレスを読み込みます。
        /// </summary>
        public async Task<ChromiumWebBrowser> LoadAsync(string address)
        {
            YALog.AppLog.Instance.Start($"+-----------------------------+ address:{address}");

            int count = 0;
            // Waits with 250 ms asynchronous delays until InitializeChromium has created the
            // browser; there is no upper bound on the wait.
            while (Browser == null)
            {
                await Task.Delay(250);
                YALog.AppLog.Instance.Trace(string.Format("ブラウザの初期化を待っています... count:{0}", count++));
            }
            // Setting Address starts navigation; the returned browser may still be loading, and
            // OnLoadingStateChanged runs when the load finishes.
            Browser.Address = address;

            return Browser;
        }

        /// <summary>
        /// SFCCへログインが完了したことを通知する
        /// </summary>
        public void CallJS_LoginComplete()
        {
            if (Browser != null)
            {
                // Spins with 250 ms Thread.Sleep calls until the current load has finished, with
                // no timeout, then fires loginComplete_PC without waiting for its result.
                while (IsLoaded == false)
                {
                    Thread.Sleep(250);
                }

                YALog.AppLog.Instance.Trace($"CallJS_LoginComplete!! -> loginComplete_PC()");

                Browser.ExecuteScriptAsync("loginComplete_PC();");
            }
        }

        /// <summary>
        /// SFCC通信が失敗した際にデータの削除を促す画面を表示する
        /// </summary>
        public void CallJS_ConfirmDeleteData()
        {
            if (Browser != null)
            {
                // Same wait-then-notify pattern, calling confirmDeleteData_PC.
                while (IsLoaded == false)
                {
                    Thread.Sleep(250);
                }

                YALog.AppLog.Instance.Trace($"CallJS_ConfirmDeleteData!! -> confirmDeleteData_PC()");

                Browser.ExecuteScriptAsync("confirmDeleteData_PC();");
            }
        }

        /// <summary>
        /// 自動レイアウトが完了したことを通知する
        /// </summary>
        public void CallJS_AutoLayoutComplete()
        {
            if (Browser != null)
            {
                // Same wait-then-notify pattern, calling autoLayoutComplete_PC.
                while (IsLoaded == false)
                {
                    Thread.Sleep(250);
                }

                YALog.AppLog.Instance.Trace($"CallJS_AutoLayoutComplete!! -> autoLayoutComplete_PC()");

                Browser.ExecuteScriptAsync("autoLayoutComplete_PC();");
            }
        }

        /// <summary>
        /// 写真が追加されたことを通知する
        /// </summary>
        public void CallJS_AddPhotoComplete()
        {
            if (Browser != null)
            {
                // Same wait-then-notify pattern, calling addPhotoComplete_PC.
                while (IsLoaded == false)
                {
                    Thread.Sleep(250);
                }

                YALog.AppLog.Instance.Trace($"CallJS_AddPhotoComplete!! -> addPhotoComplete_PC()");

                Browser.ExecuteScriptAsync("addPhotoComplete_PC();");
            }
        }

        /// <summary>
        /// 画面の向きを変更します。
        /// </summary>
        public void ChangeRotateScreen(RotateScreenType type)
        {
            YALog.AppLog.Instance.Trace($"ChangeRotateScreen:{type}");
            // Only stores the orientation and logs it.
            RotateScreen = type;
        }

        /// <summary>
        /// カートが最初に空の状態で画面が遷移したときに行う
        /// </summary>
        public void SettingCartFirstView()
        {
            // Raises the same OnPostExcute event as the cart-in pages, without checking the
            // current page.
            OnPostExcute?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Unlike CheckShowOrderComfirmBtn, this shows the order button on the confirm or payment
        /// page whenever a submit button exists, without checking UploadPhotoController, and never
        /// hides it.
        /// </summary>
        public void ShowOrderConfirmButtonInOrderConfirmPage()
        {
            string action = GetAction();

            // 注文ボタンを表示
            if (ConnectionUrlBuilder.IsOrderConfirmPage(action) ||
                ConnectionUrlBuilder.IsPaymentMethodPage(action))
            {
                // The check runs on a thread-pool task, so WaitAbleExecuteScript's blocking does
                // not hold up the caller; the method returns before the result is known, and
                // ShowOrderConfirmButton is called from that task.
                Task.Run(async () =>
                {
                    bool result = await DoCheckOrderComfirmJs();
                    if (result)
                    {
                        PageController.Instance.ShowOrderConfirmButton();
                    }
                });
            }
        }

        private async Task<bool> CheckLoginStatusJS()
        {
            bool result = false;

            if (Browser != null && IsLoaded == true)
            {
                try
                {
                    YALog.AppLog.Instance.Start("CheckLoginStatusJS >>>>");

                    // Counts as logged in when the page HTML contains the exact text <li
                    // class="logout"> at a position above zero; other markup, a null result, or a
                    // browser not yet loaded gives false.
                    string script = @"
                            var isLogin = false;if ($('html')[0].innerHTML.indexOf('<li class=""logout"">') > 0)
                                {
                                    isLogin = true;
                                }
                                isLogin;
                                ";
                    //期待値
                    result = await Browser.EvaluateScriptAsync(script).ContinueWith(t =>
                    {
                        // OK
                        dynamic response = t.Result.Result;

                        // A null result counts as not logged in instead of throwing.
                        return (bool)(response ?? false);
                    });

                    if (result == false)
                    {
                        YALog.AppLog.Instance.Trace($"LoginResult: {result}");
                    }
                }
                catch (Exception ex)
                {
                    YALog.AppLog.Instance.Error(ex, "");
                }
                finally
                {
                    YALog.AppLog.Instance.End("");
                }
            }

            return result;
        }

        /// <summary>
        /// SaveIdの取得を試行できるかどうか確認
        /// </summary>
        /// <param name="count">試行済みの回数</param>
        /// <param name="tryCount">カートのトップに来た回数</param>
        /// <returns>試行できるかどうか</returns>
        private bool CheckTryGetSaveId(int count, int tryCount)
        {
            // 途中で別のページに遷移した場合、取得処理をキャンセルする。
            if (mCartCurrentPage != SFCCPageType.CartTop)
            {
                return false;
            }

            // カートのトップに再度入ってきた場合はキャンセルする。
            if (tryCount != mEnterCartTopCount)
            {
                // Example: polling began with tryCount 1, the cart top loads again and the field
                // becomes 2, so the old loop stops here while the new visit's loop, holding 2,
                // continues.
                return false;
            }

            // Idsを10回繰り返し試行する
            if (count < 10)
            {
                // count runs from 0 to 9 here, giving at most 10 attempts per visit; the page and
                // entry checks above come first, so a navigation cancels even the first try.
                return true;
            }

            return false;
        }
        #endregion
    }
}
