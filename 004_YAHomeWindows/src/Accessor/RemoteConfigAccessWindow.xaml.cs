/*
 * Hosts a Chromium browser in a WPF window that loads a local HTML page and drives its JavaScript
 * to fetch remote configuration values, relaying the results back as .NET events. The constructor
 * registers a "boundAsync" object whose ScriptNotify goes to DetectTypeAndNotifyEvent, plus a
 * loading handler. StartRemoteConfigAccess, on a pool thread, points the browser at the page on
 * the UI thread and then blocks on an AutoResetEvent for up to the timeout. When loading
 * completes, CallRemoteConfigJS sends the parameter, initialize and start calls. Notifications
 * shaped "Type<separator>payload" are parsed into events, and a Finish notification releases the
 * wait, after which OnReceiveEvent(Finish) is raised.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;

using YALog;
using CefSharp;
using CefSharp.Wpf;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// RemoteConfigAccessWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RemoteConfigAccessWindow : Window
    {
        /// <summary>
        /// RemoteConfigアクセス用HTMLファイル名
        /// </summary>
        private const string RemoteConfigAccessHTML = @"{0}RemoteConfig\RemoteConfigAccess.html";

        /// <summary>
        /// RemoteConfigから取得するキー名リスト
        /// </summary>
        private string[] mRemoteConfigKeyNameArray = null;

        /// <summary>
        /// タイムアウト時間(ミリ秒)
        /// </summary>
        private int mTimeoutMilliSeconds = 30000;

        /// <summary>
        /// キー文字列の区切りとして使用する文字列
        /// </summary>
        private string mSeparatorString = ",";

        /// <summary>
        /// Remote Config アクセス完了イベント
        /// </summary>
        private readonly AutoResetEvent mRemoteConfigAccessFinished = new AutoResetEvent(false);

        /// <summary>
        /// アプリのリテーラー種別
        /// </summary>
        private YAHomeWindows.Common.RetailerType mRetailerType = YAHomeWindows.Common.RetailerType.None;

        /// <summary>
        /// 初期化の完了を通知するJavascript関数名
        ///  FirebaseのObjectの用意完了待ち -> 初期化値の設定 -> Firebase初期化
        /// </summary>
        private const string Javascript_InitializeFirebase = "InitializeFirebase";

        /// <summary>
        /// 初期化値の設定を行うExeから呼ばれる関数名
        /// </summary>
        private const string Javascript_SetRemoteConfigParameter = "SetRemoteConfigParameter";

        /// <summary>
        /// 取得を開始するExeから呼ばれる関数名
        /// </summary>
        private const string Javascript_StartRemoteConfigAccess = "StartRemoteConfigAccess";

        /// <summary>
        /// Chromiumブラウザ
        /// </summary>
        private ChromiumWebBrowser Browser { get; set; }

        /// <summary>
        /// データ受信時の通知イベントデリゲート
        /// </summary>
        /// <param name="receiveData">受信したデータ</param>
        public delegate void ReceiveDataHandler(string receiveData);

        /// <summary>
        /// データ受信時のイベント
        /// </summary>
        public event ReceiveDataHandler OnReceiveData;

        /// <summary>
        /// イベントタイプ
        /// </summary>
        public enum EventType
        {
            /// <summary>
            /// DetectEventType matches incoming text against these member names exactly and
            /// case-sensitively, so renaming a member changes which strings the page must send;
            /// None comes back for null or unmatched text and falls to the switch's default branch.
            /// </summary>
            None = 0,       //なし
            Initialize,     //Firebase初期化
            ReceiveData,    //データ受信
            Finish,         //完了
            Exception,      //例外
        }

        /// <summary>
        /// イベント受信時の通知イベントデリゲート
        /// </summary>
        /// <param name="eventType">イベントタイプ</param>
        public delegate void ReceiveEventHandler(EventType eventType);

        /// <summary>
        /// イベント受信時のイベント
        /// </summary>
        public event ReceiveEventHandler OnReceiveEvent;

        /// <summary>
        /// エラー通知時のイベントデリゲート
        /// </summary>
        public delegate void ErrorHandler(Exception ex);
        /// <summary>
        /// エラー通知イベント
        /// </summary>
        public event ErrorHandler OnError;

        /// <summary>
        /// 通知文字列を判定してイベントを発火させる 
        ///  例("Initialize", "finish"等)
        /// </summary>
        /// <param name="notifyString">Javascriptから通知された文字列</param>
        private void DetectTypeAndNotifyEvent(string notifyString)
        {
            // Anything thrown while parsing or by a subscriber is logged and swallowed here, so a
            // bad string or a throwing handler ends only this one notification.
            try
            {
                string parameter = string.Empty;
                // Example with separator ",": "ReceiveData,abc" yields ReceiveData with parameter
                // "abc".
                EventType eventType = DetectEventType(notifyString, out parameter);
                YALog.AppLog.Instance.Trace("EventType=["+eventType.ToString()+"]");

                switch (eventType)
                {
                    // Initialize is handed straight to OnReceiveEvent with no payload.
                    case EventType.Initialize:
                        //初期化通知
                        OnReceiveEvent(eventType);
                        break;
                    // Finish does not raise OnReceiveEvent here; it only signals the wait in
                    // StartRemoteConfigAccess, whose worker thread then raises Finish itself.
                    case EventType.Finish:
                        //終了通知
                        FinishWaiting();
                        break;
                    // The payload text becomes the message of the exception given to OnError.
                    case EventType.Exception:
                        Exception ex = new Exception(parameter);
                        OnError(ex);
                        break;
                    // The payload is forwarded unchanged.
                    case EventType.ReceiveData:
                        //データ受信
                        OnReceiveData(parameter);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }
        }
        /// <summary>
        /// Splits at the first occurrence of mSeparatorString: the type is the text before it, and
        /// the payload starts one character past its position. Example: "Exception,timeout" gives
        /// sepaPos 9, type "Exception", payload length 17 - 9 - 1 = 7, "timeout".
        /// </summary>
        private EventType DetectEventType(string receiveString, out string paramString)
        {
            EventType detectType = EventType.None;
            paramString = string.Empty;

            // Null input gives None with an empty payload.
            if (receiveString == null)
            {
                return detectType;
            }

            // Text without the separator gives -1 here and the Substring below throws;
            // DetectTypeAndNotifyEvent catches and logs that.
            int sepaPos = receiveString.IndexOf(mSeparatorString);
            string eventTypeString = receiveString.Substring(0, sepaPos);
            string javascriptParam = receiveString.Substring(sepaPos + 1, receiveString.Length - eventTypeString.Length - 1);
            if ( !string.IsNullOrEmpty(eventTypeString) )
            {
                // The payload is assigned only on a name match, so an unknown type leaves it
                // empty.
                foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
                {
                    string name = Enum.GetName(typeof(EventType), eventType);
                    if (eventTypeString.Equals(name))
                    {
                        detectType = eventType;
                        paramString = javascriptParam;
                        break;
                    }
                }
            }

            return detectType;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="retailerId"></param>
        /// <param name="timeoutSec"></param>
        /// <param name="separator"></param>
        /// <param name="keyNameArray"></param>
        //--------------------------------------------------
        public RemoteConfigAccessWindow(YAHomeWindows.Common.RetailerType retailerId, int timeoutSec, string separator, string[] keyNameArray)
        {
            // Exceptions during setup are logged, so the window is still constructed even if the
            // browser was not created.
            try
            {
                AppLog.Instance.Start();
                InitializeComponent();

                mRetailerType = retailerId;
                // The timeout arrives in seconds and is kept in milliseconds, e.g. 30 becomes
                // 30000, which StartWaiting hands to WaitOne.
                mTimeoutMilliSeconds = timeoutSec * 1000;
                mSeparatorString = separator;
                // The separator is used both to parse notifications and as the first argument sent
                // to the page; the key names are later joined into one string for the page.
                mRemoteConfigKeyNameArray = keyNameArray;

                //Chromium設定
                InitializeRemoteConfig(OnLoadingStateChanged, DetectTypeAndNotifyEvent);
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// RemoteConfig用Chromium初期化
        /// </summary>
        /// <param name="loadingHandler">読み込み完了時に発行するハンドラ</param>
        /// <param name="notifyHandler">通知文字列受信時に発行するハンドラ</param>
        public void InitializeRemoteConfig(EventHandler<LoadingStateChangedEventArgs> loadingHandler,
                                           Action<string> notifyHandler)
        {
            // Only the first call creates a browser; a later call, even with different handlers,
            // changes nothing.
            if (Browser == null)
            {
                YALog.AppLog.Instance.Start("@@@@ Initialized Chromium - RemoteConfig @@@@");
                Browser = new ChromiumWebBrowser();
                Browser.LoadingStateChanged += loadingHandler;

                // The page reaches this object under the name "boundAsync"; the third argument
                // registers it as an asynchronous bound object, and each ScriptNotify it raises
                // goes to notifyHandler.
                var boundObject = new CefBoundObject();
                boundObject.ScriptNotify += notifyHandler;
                Browser.JavascriptObjectRepository.Register("boundAsync", boundObject, true);
            }
        }
        /// <summary>
        /// ローディング状態変化イベント
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void OnLoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            //読込完了
            if (e.IsLoading == false)
            {
                // This runs every time a load finishes, so a reload of the page sends all three
                // script calls again.
                CallRemoteConfigJS();
            }
        }


        //----------------------------------------
        /// <summary>
        /// アクセス開始
        /// </summary>
        //----------------------------------------
        public async void StartRemoteConfigAccess()
        {
            // Being async void, this cannot be awaited; callers learn of completion only through
            // OnReceiveEvent(Finish).
            try
            {
                YALog.AppLog.Instance.Start();

                // The wait runs on a pool thread so the UI thread stays free to load the page and
                // run the script calls while this thread blocks.
                await Task.Run(() =>
                {
                    YALog.AppLog.Instance.Trace("StartRemoteConfigAccess - Start reading data.");
                    //プロセスの中断が発生するのでBeginInvokeは使用しない
                    Dispatcher.Invoke(() =>
                    {
                        AccessRemoteConfig();
                    });

                    YALog.AppLog.Instance.Trace("StartRemoteConfigAccess - Start waiting.");
                    // Returns on a Finish notification or when the timeout elapses; both paths go
                    // on to raise Finish.
                    StartWaiting(mTimeoutMilliSeconds);
                    YALog.AppLog.Instance.Trace("StartRemoteConfigAccess - Finish waiting.");

                    YALog.AppLog.Instance.Trace("StartRemoteConfigAccess - Start event notify.");
                    // Raised on the pool thread, so subscribers that touch the UI have to marshal
                    // back to it themselves.
                    OnReceiveEvent(EventType.Finish);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// Always joins with a comma, independent of mSeparatorString; for example ["a","b"]
        /// becomes "a,b".
        /// </summary>
        private string CreateRemoteConfigKeyNameArrayString(string[] remoteConfigKeyNameArray)
        {
            return string.Join(",", remoteConfigKeyNameArray);
        }

        /// <summary>
        /// RemoteConfigアクセスようのJavascript呼び出し
        /// </summary>
        private void CallRemoteConfigJS()
        {
            try
            {
                YALog.AppLog.Instance.Start();

                //プロセスの中断が発生するのでBeginInvokeは使用しない
                Dispatcher.Invoke(() =>
                {
                    // Browser is null once the window has closed, and then nothing is sent.
                    if (Browser != null)
                    {
                        //Javascript側に渡すKey名リスト
                        string remoteConfigKeyNameArrayString = CreateRemoteConfigKeyNameArrayString(mRemoteConfigKeyNameArray);

                        //リモートコンフィグ設定
                        var isDebug = Build.IsNotProduction();

                        // Example: separator ",", keys ["a","b"] and a non-production build give
                        // SetRemoteConfigParameter(',','a,b','True'); bool.ToString yields "True"
                        // or "False".
                        var remoteConfigParameterString = string.Format("{0}('{1}','{2}','{3}');", Javascript_SetRemoteConfigParameter, mSeparatorString, remoteConfigKeyNameArrayString, isDebug.ToString());
                        YALog.AppLog.Instance.Trace("RemoteConfig動作設定値の送信 >>>> ");
                        // The tasks from the first two calls are never inspected; only the third
                        // one's result is read.
                        var t1 = Browser.EvaluateScriptAsync(remoteConfigParameterString);


                        //リモートコンフィグ初期化呼び出し
                        YALog.AppLog.Instance.Trace("RemoteConfig初期化 >>>> ");
                        var firebaseParameterString = CreateRemoteConfigInitializeParamStringArray(mRetailerType, isDebug);
                        var t2 = Browser.EvaluateScriptAsync(firebaseParameterString);


                        //リモートコンフィグ読み出し関数呼び出し
                        YALog.AppLog.Instance.Trace("RemoteConfig動作設定値の送信 >>>> ");
                        var initString = string.Format("{0}();", Javascript_StartRemoteConfigAccess);
                        // The value returned by the start function is cast to string and parsed
                        // exactly like a ScriptNotify string, so the page may report a result
                        // either by returning it or by notifying.
                        var t3 = Browser.EvaluateScriptAsync(initString);

                        //送信結果取得
                        var t4 = t3.ContinueWith((t) =>
                        {
                            //index.htmlからScriptNotifyで呼び出される関数に直接つなげている
                            DetectTypeAndNotifyEvent((string)t.Result.Result);
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "");
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// RemoteConfig初期化用の文字列作成
        /// </summary>
        /// <param name="retailer"></param>
        /// <param name="isDebug"></param>
        /// <returns></returns>
        private string CreateRemoteConfigInitializeParamStringArray(YAHomeWindows.Common.RetailerType retailer, bool isDebug)
        {
            // Stays null when the retailer data cannot be loaded.
            string resultString = null;

            // The accessor is a shared singleton; after one successful Initialize it returns true
            // for any retailer, so data already loaded for another retailer is used.
            RetailerInfoDataAccessor rida = RetailerInfoDataAccessor.Instance;
            if (!rida.Initialize(retailer))
            {
                return resultString;
            }

            // デバッグビルドならステージング環境、リリースビルドなら本番環境の値を設定する
            RetailerUniqueInfo info = isDebug ? rida.Data.Staging : rida.Data.Production;

            // JavaScriptの引数
            // (apikey, authdomain, databaseurl, projectid, storagebucketname, messagingsenderid, appid, measurementid)
            resultString = string.Format("{0}('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}');",
                Javascript_InitializeFirebase,
                info.RemoteConfigSettings.ApiKey,
                info.RemoteConfigSettings.AuthDomain,
                info.RemoteConfigSettings.DatabaseURL,
                info.RemoteConfigSettings.ProjectId,
                info.RemoteConfigSettings.StorageBucket,
                info.RemoteConfigSettings.MessagingSenderId,
                info.RemoteConfigSettings.AppId,
                info.RemoteConfigSettings.MeasurementId
                );

            // The eight connection settings go into the call in this fixed order, each wrapped in
            // single quotes.
            return resultString;
        }

        /// <summary>
        /// リモートコンフィグアクセス実行(Javascriptファイル読み込み)
        /// </summary>
        private void AccessRemoteConfig()
        {
            if (Browser != null)
            {
                // BaseDirectory ends with a path separator, so the result is the application
                // folder followed by RemoteConfig\RemoteConfigAccess.html.
                string fileName = string.Format(RemoteConfigAccessHTML, AppDomain.CurrentDomain.BaseDirectory);
                Browser.Address = fileName;
                // Setting Address starts the load whose completion triggers CallRemoteConfigJS;
                // the browser also becomes the window's visible content here.
                this.Content = Browser;
            }
        }

        /// <summary>
        /// The argument is in milliseconds, as passed from mTimeoutMilliSeconds; WaitOne's result
        /// is ignored, so a timeout and a Finish look the same to the caller.
        /// </summary>
        private void StartWaiting(int timeoutSec)
        {
            YALog.AppLog.Instance.Start(string.Format("TimeoutSec:{0}", timeoutSec));
            mRemoteConfigAccessFinished.WaitOne(timeoutSec);
        }
        /// <summary>
        /// An AutoResetEvent keeps one Set until a wait consumes it, so a Finish arriving before
        /// StartWaiting still releases the next wait, and the event resets after releasing one
        /// waiter.
        /// </summary>
        private void FinishWaiting()
        {
            YALog.AppLog.Instance.Start();
            mRemoteConfigAccessFinished.Set();
        }

        //----------------------------------------
        // Window Events
        //----------------------------------------
        //----------------------------------------
        /// <summary>
        /// ウィンドウ クローズ
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        //----------------------------------------
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            YALog.AppLog.Instance.Trace("RemoteConfigAccessWindow Window_Closing");
            if (Browser == null)
            {
                return;
            }

            // Disposing and clearing Browser makes the null checks in CallRemoteConfigJS and
            // AccessRemoteConfig skip their work for any later callback.
            Browser.Dispose();
            Browser = null;
        }
    }
}
