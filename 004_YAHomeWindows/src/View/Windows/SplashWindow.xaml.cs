/*
 * Shows startup progress while SplashController runs the startup sequence, and passes its
 * completion and error on as this window's own OnComplete and OnError events. The constructor
 * wires the controller and initializes CefSharp through InitializeWindow, but Startup runs only
 * after the content has rendered. If the controller reports an app update, the user is asked to
 * confirm and the installer may be launched; the process exits in either case.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using YALog;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.Properties;
using YAHomeWindows.Helper;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.View.Windows {
    /// <summary>
    /// SplashWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SplashWindow : WindowBase {
        private SplashController mSplashController;
        /// <summary>
        /// 初期化完了時のイベントハンドラ
        /// </summary>
        public event EventHandler OnComplete;

        /// <summary>
        /// 初期化エラー時のイベントハンドラ
        /// </summary>
        public event EventHandler OnError;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplashWindow() {
            InitializeComponent();
            InitializeWindow();
        }

        /// <summary>
        /// Window初期化
        /// </summary>
        public override void InitializeWindow() {
            mSplashController = new SplashController();
            mSplashController.OnProgress += this.SplashController_Progress;
            mSplashController.OnComplete += this.SplashController_OnComplete;
            mSplashController.OnError += this.SplashController_OnError;
            mSplashController.AppUpdating += this.SplashController_AppUpdating;

            // CefSharpの初期化
            YAHomeWindows.CefSharp.CefSharpController.Instance.Initialize();
        }

        #region プロセス系

        /// <summary>
        /// 処理のステータスが更新されたときのイベントハンドラー
        /// </summary>
        /// <param name="number">進捗</param>
        private void SplashController_Progress(int number) {
            // The progress bar is set directly, so progress has to be reported on the UI thread.
            this.ProgressBar.Value = number;
            YAHomeWindows.Utility.DispatcherUtil.DoEvents();
        }

        /// <summary>
        /// SplashControllerから、処理の完了通知が発生したとき
        /// </summary>
        /// <param name="sender">イベント発信元</param>
        /// <param name="e">イベント引数</param>
        private void SplashController_OnComplete(object sender, System.EventArgs e) {
            OnComplete?.Invoke(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// SplashControllerから、エラーが発生したとき
        /// </summary>
        /// <param name="ex"></param>
        private void SplashController_OnError(Exception ex) {
            // The exception itself is not passed on; subscribers receive only EventArgs.Empty.
            OnError?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// SplashControllerから、アプリ更新が発生したとき
        /// </summary>
        private void SplashController_AppUpdating(string preVersion, string newVersion) {
            // The finally block always calls Environment.Exit(1), so the app ends whether the user
            // declines, the installer is launched, or an exception is logged.
            try {
                YALog.AppLog.Instance.Start();

                string title = Properties.Resources.ID000_15;
                string header = Properties.Resources.ID103_03;
                string message = Properties.Resources.ID103_04;
                string sub = Properties.Resources.ID103_05;

                // When the user accepts, the new version is recorded in user settings before the
                // installer starts, so the stored version reflects the update even if the
                // installer does not finish.
                // ShowConfirm takes (message, title, negative label, positive label), as the
                // rendering prompt in SplashController passes them.
                if (MessageHelper.ShowConfirm($"{header}\n{message}\n{sub}", title, Properties.Resources.ID301_08, Properties.Resources.ID301_07, this)) {
                    // ユーザー設定に保存
                    UserSettingsAccessor.Instance.Settings.UpdateInfo.SoftwareVersion = newVersion;
                    UserSettingsAccessor.Instance.Settings.UpdateInfo.LastUpdate = DateTimeUtil.LogDateTimeString();
                    UserSettingsAccessor.Instance.Save();

                    LogHelper.FirstSplashEventLog_Update();

                    // アプリ更新
                    var retailerId = RetailerInfoDataAccessor.Instance.RetailerId;
                    string installerNameFormat = RetailerInfoDataAccessor.Instance.Data.InstallerNameFormat;
                    string suffix = GetSuffix();
                    // The helper's FilePath and ToString() are used as the program to start and
                    // its arguments.
                    UpdateHelper helper = new UpdateHelper(retailerId,preVersion, newVersion, installerNameFormat, suffix);

                    //システムのアプリで実行するのでProcessを生成する
                    Process.Start((helper.FilePath), helper.ToString());

                }
            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);

            } finally {
                // Exiting here, after the log is closed, stops startup from going on with the old
                // version.
                YALog.AppLog.Instance.End();
                // アプリを終了させ、
                System.Environment.Exit(1);
            }
        }

        #endregion

        private void Window_ContentRendered(object sender, EventArgs e) {
            // Startup waits until the content has rendered, so progress updates have a visible
            // window to draw in.
            mSplashController.Startup();
        }

        /// <summary>
        /// The suffix is always read from the Production installer settings in the retailer data.
        /// </summary>
        private string GetSuffix() {
            return RetailerInfoDataAccessor.Instance.Data.Production.InstallerSettings.Suffix;
        }
    }
}
