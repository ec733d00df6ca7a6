/*
 * Hosts a Chromium browser that loads an analytics page chosen by build type, and sends log events
 * to it by running JavaScript function calls in that page. InitializeWindow creates the browser
 * once. Each Send method switches to the UI thread, builds a call string with its text arguments
 * JavaScript-escaped, and hands it to SendAnalyticsLog. SendAnalyticsLog first waits briefly for
 * the browser to finish loading and accept scripts, and logs the script as failed instead of
 * running it if the browser is still not ready.
 */
using CefSharp;
using CefSharp.Wpf;
using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using YALog;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Windows
{
    /// <summary>
    /// FirebaseLogWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class FirebaseLogWindow : WindowBase
    {
        /// <summary>
        /// Stays null until InitializeWindow creates it; if that creation throws, every later send
        /// finds it null and is logged as failed.
        /// </summary>
        private ChromiumWebBrowser mBrowser;

        /// <summary>
        /// GetLogSendPageUrl picks one of these three pages, and the functions called by the Send
        /// methods, such as ButtonTapLog, are looked up in that page's script.
        /// </summary>
        private readonly string PRD_SEND_LOG_URL = "https://front.example/front2/Content/PC/PROD/FirebaseAnalyticsLog.html";
        private readonly string STG_SEND_LOG_URL = "https://stg-front.example/front2/Content/PC/STG/FirebaseAnalyticsLog.html";
        private readonly string DEV_SEND_LOG_URL = "https://dev-front.example/front2/Content/PC/DEV/FirebaseAnalyticsLog.html";


        public FirebaseLogWindow()
        {
            // Aligns the window's bottom-right corner with the work area's, using the size the
            // window has at this point.
            this.Top = SystemParameters.WorkArea.Height - this.Height;
            this.Left = System.Windows.SystemParameters.WorkArea.Width - this.Width;
            InitializeComponent();

            this.Show();
        }

        public override void InitializeWindow()
        {
            try
            {
                // Start is paired with End in the finally block, so both are logged even when
                // setup throws.
                AppLog.Instance.Start();
                CefSharpController.Instance.Initialize();

                // This check keeps repeated calls from replacing the browser and reloading the
                // page.
                if (mBrowser == null)
                {
                    AppLog.Instance.Trace("@@@@ Initialized Chromium - Log @@@@");

                    string url = GetLogSendPageUrl();
                    mBrowser = new ChromiumWebBrowser(url);
                    mBrowser.Width = this.Width;
                    mBrowser.Height = this.Height;
                    this.Content = mBrowser;
                }

            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, so a failed setup leaves mBrowser null
                // without stopping the caller.
                AppLog.Instance.Error(e);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        #region Window Event Handler

        /// <summary>  コンテンツ描画完了 </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            AppLog.Instance.Trace("**** Window_ContentRendered ****");
        }

        /// <summary>  クローズ要求  </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AppLog.Instance.Trace("**** LogWindow Window_Closing ****");
        }


        #endregion

        /// <summary>
        /// アナリティクスログを送信する
        /// </summary>
        /// <param name="screenId">画面ID</param>
        /// <param name="btnNum">ボタン番号</param>
        /// <param name="btnName">ボタン名</param>
        /// <param name="dataId">データID</param>
        public void SendButtonTapLog(int screenId, string btnNum, string btnName, string dataId)
        {
            // The readiness wait yields the UI thread, so the caller does not block for it.
            // The script itself finishes after Invoke returns.
            this.Dispatcher.Invoke(async () =>
            {
                // screenId goes in unquoted as a number, while each string is escaped to sit
                // inside double quotes; for example btnName say "hi" becomes say \"hi\", so quotes
                // or backslashes in a value cannot end the literal early.
                string script = string.Format("ButtonTapLog({0}, \"{1}\", \"{2}\", \"{3}\")", screenId, HttpUtility.JavaScriptStringEncode(btnNum), HttpUtility.JavaScriptStringEncode(btnName), HttpUtility.JavaScriptStringEncode(dataId));
                await SendAnalyticsLog(script);
            });
        }

        /// <summary>
        /// レイアウト写真の投入総数
        /// </summary>
        /// <param name="firsts">起動直後に登録されていたレイアウト写真数</param>
        /// <param name="layouted">レイアウト済みのレイアウト写真数</param>
        /// <param name="not_layouted">未レイアウトのレイアウト写真数</param>
        public void SendLayoutedPhotoLog(string firsts, string layouted, string not_layouted)
        {
            this.Dispatcher.Invoke(async () =>
            {
                string script = "SendLayoutedPhotoLog(\"" + HttpUtility.JavaScriptStringEncode(firsts) + "\", \"" + HttpUtility.JavaScriptStringEncode(layouted) + "\", \"" + HttpUtility.JavaScriptStringEncode(not_layouted) + "\")";
                await SendAnalyticsLog(script);
            });
        }

        /// <summary>
        /// ログイン(ログインボタン, ログインスキップボタン)
        /// </summary>
        /// <param name="seqId">シーケンスID(ログインタップ:「8」、ログインスキップタップ:「0」</param>
        /// <param name="uid">FirebaseUID　ログインスキップタップの場合はブランク</param>
        public void SendLoginLog(string seqId, string uid)
        {
            this.Dispatcher.Invoke(async () =>
            {
                string script = "AnalyticsLoginLog(\"" + HttpUtility.JavaScriptStringEncode(seqId) + "\",\"" + HttpUtility.JavaScriptStringEncode(uid) + "\")";
                await SendAnalyticsLog(script);
            });
        }

        /// <summary>　注文完了ログ送信 </summary>
        public void SendCompleteOrderLog()
        {
            this.Dispatcher.Invoke(async () =>
            {
                string script = "CompleteOrderLog()";
                await SendAnalyticsLog(script);
            });
        }

        /// <summary>
        /// Js を実行する
        /// </summary>
        /// <param name="script">アナリティクスタグ</param>
        public async System.Threading.Tasks.Task SendAnalyticsLog(string script)
        {
            // Exceptions from the wait or the script are logged here, so the task awaited by the
            // Send methods does not fault.
            try
            {
                // 処理実行可能か確認する
                if (await WaitAbleExecuteScriptAsync() == true)
                {
                    // Firebaseにタグログを飛ばす
                    await this.mBrowser.EvaluateScriptAsync(script).ConfigureAwait(false);
                }
                else
                {
                    // Reached when the browser is still not ready after the wait; the script is
                    // dropped rather than queued, and logged so the lost event can be seen.
                    AppLog.Instance.Error("LogSendfail " + script);
                }

            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }
        }

        /// <summary>
        /// JavaScriptが実行可能かチェックし、不可能であれば、実行可能かチェックする
        /// 最大0.5秒間チェックする。（ChromeLog用）
        /// </summary>
        /// <returns>処理実行可能フラグ</returns>
        private async System.Threading.Tasks.Task<bool> WaitAbleExecuteScriptAsync()
        {
            // Counts 250 ms waits. If the browser is ready at once, there are 0 waits and the
            // result is true. If it is ready after the first wait, there is 1 wait and the result
            // is true. Otherwise the count reaches 2 and the method returns false without checking
            // the browser after the second wait.
            int waitCt = 0;

            // The loop allows at most two 250 ms waits, about 0.5 s in total. Each wait yields
            // the UI thread, so the browser can finish loading meanwhile.
            while ((this.mBrowser == null || !(this.mBrowser.IsLoaded) || !(this.mBrowser.CanExecuteJavascriptInMainFrame)) && waitCt < 2)
            {
                waitCt++;
                await System.Threading.Tasks.Task.Delay(250);
            }

            if (waitCt >= 2)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Analyticsログ送信ページURLを取得する
        /// </summary>
        public string GetLogSendPageUrl()
        {
            //本番
            if (Build.IsProduction())
            {
                // IsProduction is checked first, so it takes precedence if IsStaging would also be
                // true.
                return PRD_SEND_LOG_URL;
            }
            //ステージング
            else if (Build.IsStaging())
            {
                return STG_SEND_LOG_URL;
            }
            //ローカル
            else
            {
                // Any build that is neither production nor staging gets the development page.
                return DEV_SEND_LOG_URL;
            }
        }
    }
}
