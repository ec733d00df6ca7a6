using YAHomeWindows.Accessor;
using System;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Wpf;
using YAHomeWindows.CefSharp;
using YAHomeWindows.CefSharp.Helper;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YALog;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// WebViewControl.xaml の相互作用ロジック
    /// </summary>
    public partial class WebViewControl : UserControl
    {
        #region 定数定義

        /// <summary>
        /// ダイアログのWidth
        /// </summary>
        private const int DIALOG_WIDTH = 900;

        /// <summary>
        /// ダイアログのHeight
        /// </summary>
        private const int DIALOG_HEIGHT = 570;

        /// <summary>
        /// プログレスバーの高さ
        /// </summary>
        private const int PROGRESS_BAR_HEIGHT = 60;

        #endregion

        #region メンバ変数
        /// <summary>
        /// Raised from Instance_OnPostExcute on the UI thread, after Visibility has been set back
        /// to Visible, so subscribers run once the loaded page is shown.
        /// </summary>
        public event EventHandler OnShownSFCCCart;

        /// <summary>
        /// システム情報
        /// </summary>
        private SystemInfo mSystemInfo;

        /// <summary>
        /// 編集URL
        /// </summary>
        private string mEditUrl;

        /// <summary>
        /// ブラウザの幅
        /// </summary>
        private int mWebViewWidth;

        /// <summary>
        /// ブラウザの高さ
        /// </summary>
        private int mWebViewHeight;

        /// <summary>
        /// フルスクリーン表示かどうか
        /// </summary>
        public bool IsFullScreen { get; private set; }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// コンスタラクタ
        /// </summary>
        public WebViewControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the Width and Height assigned here replace any
            // size the XAML sets.
            InitializeControl();
        }
        #endregion

        #region メンバメソッド

        /// <summary>
        /// [Init]制御を初期化
        /// </summary>
        private void InitializeControl()
        {
            // Failures are logged and swallowed, so construction still succeeds. If reading
            // settings throws before the size is read, the stored width and height stay 0, and a
            // later ChangeWebViewSize(true) sizes the control to 0x0.
            try
            {
                YALog.AppLog.Instance.Start();

                //システム情報を取得
                this.mSystemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;

                this.mEditUrl = InitialInfoDataAccessor.Instance.InitialInfo.EditUrl.Url;

                // The client area is read once, here. Every later switch back to full screen
                // restores this captured size, even if the window has since been resized.
                this.mWebViewWidth = WindowController.Instance.ClientAreaWidth;
                this.mWebViewHeight = WindowController.Instance.ClientAreaHeight;

                this.Width = this.mWebViewWidth;
                this.Height = this.mWebViewHeight;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// Webのサイズをフルスクリーンにして表示する。
        /// </summary>
        /// <param name="isFullScreen"></param>
        public void ChangeWebViewSize(bool isFullScreen = true)
        {
            // Dispatcher.Invoke runs the resize on the UI thread and blocks until it finishes, so
            // callers on worker threads see the new size applied when this returns.
            IsFullScreen = isFullScreen;

            Dispatcher.Invoke(() =>
            {
                // true gives the client-area size from construction; false gives the fixed dialog
                // size of 900x570.
                if (isFullScreen)
                {
                    // フルスクリーンへ
                    this.Width = mWebViewWidth;
                    this.Height = mWebViewHeight;
                }
                else
                {
                    // ダイアログサイズへ
                    this.Width = DIALOG_WIDTH;
                    this.Height = DIALOG_HEIGHT;
                }
            });
        }

        /// <summary>
        /// ProgressBarを表示する
        /// </summary>
        public void ShowProgressBar()
        {

        }

        /// <summary>
        /// ProgressBarを非表示にする
        /// </summary>
        public void HideProgressBar()
        {
            // Sets Margin and Padding to zero on all four sides.
            var zeroMargin = new Thickness(0);
            this.Margin = zeroMargin;
            this.Padding = zeroMargin;
        }

        public void ShowAutoLayoutCompleteDialog()
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Asks the controller to run the auto-layout-complete script in the loaded page;
                // errors are logged and not rethrown.
                CefSharpController.Instance.CallJS_AutoLayoutComplete();
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }
        /// <summary>
        /// 表紙編集画面へのアドレスを表示する
        /// </summary>
        public void ShowCoverEditPage(AlbumInfo album, bool autoLayoutCompleted)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Cover editing and the tutorial use the 900x570 dialog size; preview, cart,
                // restore and reorder use the full client area.
                this.ChangeWebViewSize(false);

                //URLを生成
                string url = WebApiUrlBuilder.BuildEditUrl(this.mEditUrl, mSystemInfo.RetailerId,
                                                                            mSystemInfo.LanguageId,
                                                                            mSystemInfo.OSType,
                                                                            album.ApplicationId,
                                                                            album.AlbumId,
                                                                            album.Product.ServiceId,
                                                                            album.DesignCategoryId,
                                                                            album.DesignId,
                                                                            "0",
                                                                            autoLayoutCompleted.ToString().ToLower());

                // bool.ToString gives "True" or "False", so the ToLower call above puts "true" or
                // "false" in the URL.
                YALog.AppLog.Instance.Trace(string.Format("url:{0} autoLayoutCompleted:{1}", url, autoLayoutCompleted));

                // Wraps an async lambda in an Action, so Invoke returns at the first await. The
                // load finishes later, and any exception it throws is logged inside the lambda.
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    try
                    {
                        //ブラウザに表示可否判定URLのアドレスを読み込ませる
                        var browser = await CefSharpController.Instance.LoadAsync(url);
                        // Runs on the UI thread after the await resumes. Content is replaced with
                        // whatever browser the shared controller returns, so each Show* call swaps
                        // the displayed page.
                        this.Content = browser;
                    }
                    catch (Exception loadEx)
                    {
                        YALog.AppLog.Instance.Error(loadEx);
                    }
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }


        /// <summary>
        /// チュートリアルへのアドレスを表示する
        /// </summary>
        public void ShowTutorialPage(AlbumInfo album, bool autoLayoutCompleted)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Matches ShowCoverEditPage, except that startScreen is "1" here, where the cover
                // page passes "0" in the same position.
                this.ChangeWebViewSize(false);

                //URLを生成
                string url = WebApiUrlBuilder.BuildEditUrl(this.mEditUrl, mSystemInfo.RetailerId,
                                                                            mSystemInfo.LanguageId,
                                                                            mSystemInfo.OSType,
                                                                            album.ApplicationId,
                                                                            album.AlbumId,
                                                                            album.Product.ServiceId,
                                                                            album.DesignCategoryId,
                                                                            album.DesignId,
                                                                            startScreen: "1",
                                                                            autoLayoutCompleted: autoLayoutCompleted.ToString().ToLower());

                YALog.AppLog.Instance.Trace(string.Format("url:{0} autoLayoutCompleted:{1}", url, autoLayoutCompleted));

                this.Dispatcher.Invoke(new Action(async () =>
                {
                    //ブラウザに表示可否判定URLのアドレスを読み込ませる
                    var browser = await CefSharpController.Instance.LoadAsync(url);
                    this.Content = browser;
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// プレビュー画面へのアドレスを表示する
        /// </summary>
        public void ShowPreviewPage(AlbumInfo album)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Preview always passes startScreen "2" and autoLayoutCompleted "true", whatever
                // the album's state.
                this.ChangeWebViewSize(true);

                //URLを生成
                string url = WebApiUrlBuilder.BuildEditUrl(this.mEditUrl, mSystemInfo.RetailerId,
                                                                            mSystemInfo.LanguageId,
                                                                            mSystemInfo.OSType,
                                                                            album.ApplicationId,
                                                                            album.AlbumId,
                                                                            album.Product.ServiceId,
                                                                            album.DesignCategoryId,
                                                                            album.DesignId,
                                                                            startScreen: "2",
                                                                            autoLayoutCompleted: true.ToString().ToLower());

                YALog.AppLog.Instance.Trace("url:" + url);

                this.Dispatcher.Invoke(new Action(async () =>
                {
                    //ブラウザに表示可否判定URLのアドレスを読み込ませる
                    var browser = await CefSharpController.Instance.LoadAsync(url);
                    this.Content = browser;
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// カート画面への表示をする
        /// </summary>
        public async void ShowCartPageAsync()
        {
            // async void, so callers cannot await it. Control returns to the caller at the cart
            // deletion await. The finally log runs only after the switch completes, not after the
            // browser load started inside it.
            try
            {
                YALog.AppLog.Instance.Start();

                this.ChangeWebViewSize(true);

                var userId = UserSettingsAccessor.Instance.Settings.UserInfo.Login;

                // The return code picks the branch: 0 loads the cart, 3 runs the timeout logout,
                // and any other value shows a dialog and returns to the Top page.
                var ret = await WebApiController.Instance.DeleteCartItemAsync();
                switch (ret)
                {
                    case 0:
                        {
                            //URL作成
                            string url = ConnectionUrlBuilder.GetCartUrl();

                            // Marks the upload as already completed and enables the order confirm
                            // button before the cart page loads.
                            UploadPhotoController.Instance.AlreadyCompleted();

                            PageController.Instance.EnableOrderConfirmButton();

                            // Subscribed before the load starts. Instance_OnPostExcute removes
                            // this subscription on its first call, so each subscription serves one
                            // notification.
                            CefSharpController.Instance.OnPostExcute += Instance_OnPostExcute;

                            this.Dispatcher.Invoke(new Action(async () =>
                            {
                                YALog.AppLog.Instance.Start("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@ 開始");
                                // Hidden during the load. Unlike DoReorder, nothing here makes it
                                // visible again; only Instance_OnPostExcute does that.
                                Visibility = Visibility.Hidden;

                                //ブラウザに表示可否判定URLのアドレスを読み込ませる
                                var browser = await CefSharpController.Instance.LoadAsync(url);
                                this.Content = browser;

                                // Called after Content is set, so the cart first-view setup
                                // applies to the browser just placed in the control.
                                CefSharpController.Instance.SettingCartFirstView();
                            }));
                        }
                        break;
                    case 3:
                        {
                            // タイムアウトエラー
                            LoginHelper.OverTimeLogoutProcess();
                        }
                        break;
                    default:
                        {
                            // アイテムの削除で失敗した場合はエラーにして終了。
                            string message = Properties.Resources.ID000_03;
                            // The dialog's result is not read; navigation to Top happens whichever
                            // button is chosen.
                            DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo);
                            PageController.Instance.MovePage(PageType.Top);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// WebAPIから復元ページを開く
        /// </summary>
        public void DoWebSaveData_Restore(string albumId, string saveId)
        {

            try
            {
                YALog.AppLog.Instance.Start();

                this.ChangeWebViewSize(true);

                var applicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;
                // The base URL comes from the web restore entry in the initial info; albumId and
                // saveId come from the caller.
                var cartUrl = InitialInfoDataAccessor.Instance.InitialInfo.WebRestoreUrl.Url;

                //URLを生成
                string url = WebApiUrlBuilder.BuildWebRestoreUrl(cartUrl, mSystemInfo.RetailerId,
                                                                            mSystemInfo.LanguageId,
                                                                            mSystemInfo.OSType,
                                                                            albumId,
                                                                            saveId,
                                                                            applicationId);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    YALog.AppLog.Instance.Trace("☆☆☆ DoWebSaveData_Restore Url:" + url);
                    //ブラウザに表示可否判定URLのアドレスを読み込ませる
                    var browser = await CefSharpController.Instance.LoadAsync(url);
                    this.Content = browser;
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// ローカル保存エリアから復元する
        /// </summary>
        public void DoLocalSaveData_Restore(string albumId)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                this.ChangeWebViewSize(true);

                var applicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;
                // Share is converted with ToString and passed as the server parameter of the local
                // restore URL.
                var server = UserSettingsAccessor.Instance.Settings.Share.ToString();
                var saveId = UserSettingsAccessor.Instance.Settings.SaveId;
                var cartUrl = InitialInfoDataAccessor.Instance.InitialInfo.LocalRestoreUrl.Url;

                //URLを生成
                string url = WebApiUrlBuilder.BuildLocalRestoreUrl(cartUrl, mSystemInfo.RetailerId,
                                                                            mSystemInfo.LanguageId,
                                                                            mSystemInfo.OSType,
                                                                            albumId,
                                                                            applicationId,
                                                                            server,
                                                                            saveId);
                this.Dispatcher.Invoke(new Action(async () =>
                {
                    YALog.AppLog.Instance.Trace("★★★ DoLocalSaveData_Restore Url:" + url);
                    //ブラウザに表示可否判定URLのアドレスを読み込ませる
                    var browser = await CefSharpController.Instance.LoadAsync(url);
                    this.Content = browser;
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 注文処理を実行する
        /// </summary>
        public void DoOrder(AlbumInfo album)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                //ローカルの自動保存を止める
                CefSharpController.Instance.StopLocalSave();

                //アップロードを開始する
                UploadPhotoController.Instance.Start(album);

                // アップロード完了のPostMessageを受け取る
                CefSharpController.Instance.OnPostExcute += Instance_OnPostExcute;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 再注文の処理を実行する
        /// </summary>
        public void DoReorder(string orderId, string productId)
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Reorder marks the upload as already completed and enables the confirm button
                // before loading, as the cart flow does after a successful deletion.
                UploadPhotoController.Instance.AlreadyCompleted();

                PageController.Instance.EnableOrderConfirmButton();

                this.ChangeWebViewSize(true);

                var userId = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
                var applicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;

                var baseUrl = WebApiUrlBuilder.GetReorderBaseUrl();

                // Takes the third underscore-separated segment, e.g. "a_b_c_d" gives "c". With
                // fewer than three segments, IndexOutOfRangeException is thrown and logged by the
                // catch below, and neither the subscription nor the load happens.
                var io_code = productId.Split('_')[2];

                var url = WebApiUrlBuilder.BuildReorderUrl(
                    baseUrl,
                    orderId,
                    io_code,
                    mSystemInfo.RetailerId,
                    applicationId,
                    mSystemInfo.LanguageId,
                    productId);
                
                CefSharpController.Instance.OnPostExcute += Instance_OnPostExcute;

                this.Dispatcher.Invoke(new Action(async () =>
                {
                    YALog.AppLog.Instance.Start("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@ 開始");
                    Visibility = Visibility.Hidden;

                    //ブラウザに表示可否判定URLのアドレスを読み込ませる
                    var browser = await CefSharpController.Instance.LoadAsync(url);
                    this.Content = browser;
                    // Made visible right after the load completes; Instance_OnPostExcute also sets
                    // Visible when the controller signals.
                    Visibility = Visibility.Visible;
                }));
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        public ChromiumWebBrowser Load(string address)
        {
            YALog.AppLog.Instance.Start("+-----------------------------+");
            YALog.AppLog.Instance.Start(address);
            // Blocks the calling thread on Result until the load finishes, and returns the browser
            // without placing it in Content. Exceptions from the load surface wrapped in an
            // AggregateException.
            return CefSharpController.Instance.LoadAsync(address).Result;
        }

        /// <summary>
        /// CefSharpCompletedAsyncを終了した時に行われる
        /// </summary>
        private void Instance_OnPostExcute(object sender, EventArgs e)
        {
            YALog.AppLog.Instance.Start("Instance_OnPostExcute");
            // Removes one subscription before doing any work, so repeated notifications from the
            // controller do not re-run this handler for the same subscription.
            CefSharpController.Instance.OnPostExcute -= Instance_OnPostExcute;
            // Marshals the visibility change and the event to the UI thread, whatever thread
            // raised the notification.
            Dispatcher.Invoke(() =>
            {
                YALog.AppLog.Instance.Start("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@ 完了");
                Visibility = Visibility.Visible;

                OnShownSFCCCart?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion

        #region コントロールイベント
        
        /// <summary>
        /// このユーザーコントロールがロードされた時に実行する
        /// </summary>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Start("**** chromium ****");
            // Enum.Parse matches the string against the member names of OSType case-sensitively;
            // an unmatched value throws ArgumentException, which is not caught here.
            var os = (OSType)Enum.Parse(typeof(OSType), mSystemInfo.OSType);
            CefSharpController.Instance.InitializeChromium(os);
        }

        /// <summary>
        /// このユーザーコントロールがアンロードされた時に実行する
        /// </summary>
        private void Root_Unloaded(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.End("**** chromium ****");
            // WPF can raise Loaded and Unloaded more than once for the same control. Each Unloaded
            // finalizes Chromium and clears Content, and the next Loaded initializes Chromium
            // again before any page is shown.
            CefSharpController.Instance.FinalizeChromium();
            this.Content = null;
            
        }

        #endregion
    }
}
