/*
 * Runs a custom Main that does a fixed series of startup checks before it creates the WPF App. The
 * checks are settings and data loading in Initialize, the window-ratio validity check, free disk
 * space, network availability, and a named system semaphore that refuses a second instance. Only
 * when all of them pass is App constructed. The constructor fixes the thread culture, hooks three
 * unhandled-exception sources and installs a default font style for windows, pages and user
 * controls. OnStartup shows a splash window; its completion event swaps in the sized MainWindow,
 * and its error event shows a message and closes it.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Threading.Tasks;

using System.Windows;
using System.Windows.Media;

using YAHomeWindows.Common;

namespace YAHomeWindows {

	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application {
		/// <summary>
		/// Formatted with the retailer name to build the system-wide semaphore name, so the
		/// single-instance check is per retailer: a retailer named X gives "X_YearAlbum_V5".
		/// </summary>
		private const string APPLICATION_NAME_FORMAT = "{0}_YearAlbum_V5";

		/// <summary>
		/// Set only while the splash is showing; both splash handlers set it back to null after
		/// closing the window.
		/// </summary>
		private View.Windows.SplashWindow mSplashWindow = null;
		/// <summary>
		/// Created in SplashWindow_OnComplete, sized from the window controller.
		/// </summary>
		private MainWindow mMainWindow = null;

		public App() {
			// USメッセージでもエラーになってしまうので日本語で固定
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP", false);

			// Exceptionのハンドリング
			this.DispatcherUnhandledException +=
				new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(
					App_DispatcherUnhandledException);
			// Raised when a faulted task's exception was never observed; the handler asks the user
			// whether to keep running.
			TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
			// Last-chance handler for exceptions on any thread; its handler always ends the
			// process.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// One font instance is shared by the three default styles below.
			var fontFamily = new FontFamily("Noto Sans JP Bold");

			// 参照：https://stackoverflow.com/questions/2539675/how-to-set-global-font-for-all-wpf-windows
			var styleForWindow = new System.Windows.Style(typeof(Window));
			styleForWindow.Setters.Add(new Setter(Window.FontFamilyProperty, fontFamily));
			// Default Style metadata is overridden separately for Window, Page and UserControl,
			// because metadata is overridden per type. WPF allows this override only once per type
			// per process, so this constructor must run only once; Main creates a single App.
			FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(styleForWindow));

			var styleForPage = new System.Windows.Style(typeof(System.Windows.Controls.Page));
			styleForPage.Setters.Add(new Setter(System.Windows.Controls.Page.FontFamilyProperty, fontFamily));
			FrameworkElement.StyleProperty.OverrideMetadata(typeof(System.Windows.Controls.Page), new FrameworkPropertyMetadata(styleForPage));

			var styleForUserControl = new System.Windows.Style(typeof(System.Windows.Controls.UserControl));
			styleForUserControl.Setters.Add(new Setter(System.Windows.Controls.UserControl.FontFamilyProperty, fontFamily));
			FrameworkElement.StyleProperty.OverrideMetadata(typeof(System.Windows.Controls.UserControl), new FrameworkPropertyMetadata(styleForUserControl));
		}

		/// <summary>
		/// メインエントリポイント
		/// </summary>
		[STAThread]
		public static void Main() {
			//-----------------------------
			// 初期化
			//-----------------------------
			var initResult = Initialize();
			// Error means Initialize threw, so startup stops before any window exists.
			if (initResult == AppInitializeResult.Error) {
				// 初期化処理でエラー発生
				Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_05);
				return;
			}

			// SaveDataError is not fatal: the message is shown and startup goes on.
			if (initResult == AppInitializeResult.SaveDataError) {
				// ユーザー設定で通信エラー発生
				Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_17);
			}

			// Checked after Initialize, because the window controller receives its window settings
			// there.
			if (!Controller.WindowController.Instance.IsValid) {
				// アプリの起動比率が規定値以下
				Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_07);
				return;
			}

			// 空きHDD容量をチェック
			if (!CheckHDDCapacity()) {
				// エラーの場合終了
				return;
			}

			// Without a network connection the app shows a message and stops here, before any
			// logging or telemetry setup.
			if (!Utility.SystemCheckUtil.GetIsNetworkAvailable()) {
				Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_10);
				return;
			}

			// Firebase Log 初期化
			Accessor.FirebaseLogAccessor.Instance.Initialize();

			// Retailer data is loaded in Initialize, so that call must come first.
			string retailerName = Accessor.RetailerInfoDataAccessor.Instance.Data.Name;
			string appName = string.Format(APPLICATION_NAME_FORMAT, retailerName);
#pragma warning disable IDE0017 // オブジェクトの初期化を簡略化します
			// With an initial and maximum count of 1, the named semaphore acts as a cross-process
			// lock. isNewInstance is false when another process has already created a semaphore
			// with this name.
			var mutex = new Semaphore(1, 1, appName, out var isNewInstance);
#pragma warning restore IDE0017 // オブジェクトの初期化を簡略化します
			// Disposing releases this process's handle when Main ends, so a later launch can
			// create the semaphore anew.
			using (mutex) {
				if (!isNewInstance) {
					Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_04);
					return;
				}

				try {
					// AppInsights初期化
					Helper.ApplicationInsightsHelper.Initialize(Accessor.RetailerInfoDataAccessor.Instance.AppInsightsConfig);

					//-----------------------------
					// アプリケーションの実行
					//-----------------------------
					var fileVer = Accessor.RetailerInfoDataAccessor.Instance.FileVer;
					YALog.AppLog.Instance.Info($"■アプリ起動 : {retailerName}[{fileVer}]");
					// App is constructed only after every check has passed, so its exception hooks
					// and font styles apply only to a run that actually starts.
					var app = new App();
					app.InitializeComponent();
					// Run blocks until the application shuts down; the end log entry below is
					// written only when Run returns normally.
					app.Run();

					YALog.AppLog.Instance.Info("□アプリ終了");
				} finally {
					// AppInsights切断
					Helper.ApplicationInsightsHelper.FlushData();
					Accessor.FirebaseLogAccessor.Instance.Close();
				}
			}
		}

		/// <summary>
		/// 初期処理
		/// アプリケーション前段での初期処理
		/// </summary>
		/// <returns>初期化結果</returns>
		private static AppInitializeResult Initialize() {
			// Starts as Error, so any exception in the steps below yields Error after being
			// logged.
			var result = AppInitializeResult.Error;
			try {
				//---------------------------------
				// 設定ファイル
				//---------------------------------
				Accessor.ApplicationSettingsAccessor.Instance.Load();

				//---------------------------------
				// 小売情報取得
				//---------------------------------
				var retailerType = Accessor.ApplicationSettingsAccessor.Instance.Settings.SystemInfo.GetRetailerType();
				// Order matters: the retailer type comes from the settings file loaded just above.
				Accessor.RetailerInfoDataAccessor.Instance.Initialize(retailerType);

				//---------------------------------
				// 使用実績
				//---------------------------------
				Accessor.UsageRecordAccessor.Instance.Load();
				if (!Accessor.UsageRecordAccessor.Instance.CheckUsageRecord()) {
					Accessor.UsageRecordAccessor.Instance.AddUsageRecord();
				}

				//---------------------------------
				// 出力フォルダの生成
				//---------------------------------
				Utility.DirectoryUtil.CreateAlbumsFolder();
				Utility.DirectoryUtil.CreateThumbnailsFolder();

				//---------------------------------
				// ロガーを設定
				//---------------------------------
				var logSettings = Accessor.ApplicationSettingsAccessor.Instance.Settings.SystemInfo.LogSettings;
				// The configured log path is resolved through PathUtil before the logger receives
				// the settings.
				logSettings.LogPath = Utility.PathUtil.GetLogFolderPath(logSettings.LogPath);
				YALog.AppLog.Instance.SetLogSettings(logSettings);
				var retailerId = Accessor.ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId;
				YALog.AppLog.Instance.Trace($"Retailer:{retailerType}({retailerId}) CompanyName:{Accessor.RetailerInfoDataAccessor.Instance.Data.Name}");

				//---------------------------------
				// ウィンドウコントローラを初期化
				//---------------------------------
				var windowSettings = Accessor.ApplicationSettingsAccessor.Instance.Settings.SystemInfo.WindowSettings;
				// Passes the window settings; Main relies on them for IsValid, and
				// SplashWindow_OnComplete relies on them for the width and height.
				Controller.WindowController.Instance.SetLogSettings(windowSettings);

				//---------------------------------
				// ユーザー設定
				//---------------------------------
				var useLocalSaveData = Accessor.UserSettingsAccessor.Instance.Load();
				YALog.AppLog.Instance.Info("ユーザー設定を読み込みました");

				//---------------------------------
				// 一時保存フィルムアルバム
				//---------------------------------
				Accessor.TempAlbumInfoAccessor.Instance.Load();
				YALog.AppLog.Instance.Info("一時保存データを読み込みました");

				//---------------------------------
				// デザイン情報
				//---------------------------------
				Accessor.DesignDataAccessor.Instance.Load();
				YALog.AppLog.Instance.Info("デザインデータを読み込みました");

				// A true result from UserSettingsAccessor.Load is reported as SaveDataError, not
				// OK.
				if (useLocalSaveData) {
					result = AppInitializeResult.SaveDataError;
				} else {
					result = AppInitializeResult.OK;
				}
			} catch (Exception exp) {
				YALog.AppLog.Instance.Error(exp);
			}
			return result;
		}

		/// <summary>
		/// Returns false only after showing the message when the drive check fails against the
		/// configured threshold. Any exception from reading settings or checking the drive is
		/// swallowed, and the check then counts as passed.
		/// </summary>
		private static bool CheckHDDCapacity() {
			try {
				var accessor = Accessor.ApplicationSettingsAccessor.Instance;
				var errorThreshold = accessor.Settings.SystemInfo.HDDCapacity.ErrorThreshold;

				if (!Utility.DriveUtil.CheckHDDCapacity(errorThreshold)) {
					// エラー
					Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_09);
					YALog.AppLog.Instance.Error("HDD容量不足エラー");
					return false;
				}
			} catch { /* エラーの場合は無視 */ }
			return true;
		}

		/// <summary>
		/// 捕捉していないエラーのハンドル
		/// （UIスレッド上での例外）
		/// </summary>
		private void App_DispatcherUnhandledException(
			object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {

			var exp = e.Exception;
			// Yes marks the exception handled and keeps running. No calls Environment.Exit(1),
			// which does not run the finally block in Main on this thread.
			if (this.ConfirmUnhandledException(exp, "UI Thread Exception")) {
				// アプリを終了しない場合
				e.Handled = true;
			} else {
				// アプリを終了
				System.Environment.Exit(1);
			}
		}

		/// <summary>
		/// 捕捉していないエラーのハンドル
		/// （UIスレッド以外での例外）
		/// </summary>
		private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
			// The task's AggregateException is unwrapped to its inner exception for the message
			// and the log.
			var exp = e.Exception.InnerException;
			if (this.ConfirmUnhandledException(exp, "Task Exception")) {
				// アプリを終了しない場合
				e.SetObserved();
			} else {
				// アプリを終了
				System.Environment.Exit(1);
			}
		}

		/// <summary>
		/// 捕捉していないエラーのハンドル
		/// （UIスレッド以外での例外）
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			// The modal box is shown before logging, so the log and telemetry are written only
			// after the user dismisses it.
			var message = YAHomeWindows.Properties.Resources.ID000_00;
			var exp = e.ExceptionObject as Exception;
			if (exp != null) {
				message += $"\n[{exp.TargetSite.Name}]\n{exp.Message}";
			}

			MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

			// Failures in logging or telemetry are swallowed, so the process still reaches Exit.
			try {
				YALog.AppLog.Instance.Error(exp, "◆◆◆◆");

				Helper.ApplicationInsightsHelper.TrackFatalException(exp);
			} catch { /*握り潰し*/ }

			// アプリを終了
			System.Environment.Exit(1);
		}

		/// <summary>
		/// 補足していないエラーの確認
		/// </summary>
		/// <param name="exp">例外クラス</param>
		/// <param name="sourceName">例外発生インスタンスの名前</param>
		/// <returns>true(このまま処理を続ける)／false(処理を終了)</returns>
		private bool ConfirmUnhandledException(Exception exp, string sourceName) {
			var message = YAHomeWindows.Properties.Resources.ID000_01;
			if (exp != null) {
				message += $"\n[{exp.TargetSite.Name}]\n{exp.Message}";
			}
			// Blocks until the user answers; only Yes lets the caller keep the application
			// running.
			var result = MessageBox.Show(message, "Error:" + sourceName, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

			try {
				YALog.AppLog.Instance.Error(exp, "◆◆◆◆");

				Helper.ApplicationInsightsHelper.TrackFatalException(exp);
			} catch { /*握り潰し*/ }

			return (result == MessageBoxResult.Yes);
		}

		/// <summary>
		/// The splash becomes MainWindow until SplashWindow_OnComplete replaces it.
		/// </summary>
		protected override void OnStartup(StartupEventArgs e) {
			base.OnStartup(e);

			// スプラッシュ画面を作成
			this.mSplashWindow = new View.Windows.SplashWindow();
			this.mSplashWindow.OnComplete += this.SplashWindow_OnComplete;
			this.mSplashWindow.OnError += this.SplashWindow_OnError;
			this.MainWindow = this.mSplashWindow;
			this.mSplashWindow.Show();
		}

		private void SplashWindow_OnComplete(object sender, EventArgs e) {
			// Topmost is cleared so the new main window can appear above the splash before the
			// splash closes.
			this.mSplashWindow.Topmost = false;
			this.mMainWindow = new MainWindow();
			this.mMainWindow.Width = Controller.WindowController.Instance.WindowWidth;
			this.mMainWindow.Height = Controller.WindowController.Instance.WindowHeight;
			this.MainWindow = this.mMainWindow;
			// The main window is shown before the splash is closed, so one window stays open
			// throughout the swap.
			this.mMainWindow.Show();
			this.mSplashWindow.Close();
			this.mSplashWindow = null;
		}

		/// <summary>
		/// スプラッシュ表示エラー
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SplashWindow_OnError(object sender, EventArgs e) {
			// No main window is created on this path; only the splash is closed.
			Helper.MessageHelper.ShowModal(YAHomeWindows.Properties.Resources.ID000_06);
			this.mSplashWindow.Close();
			this.mSplashWindow = null;
		}
	}
}
