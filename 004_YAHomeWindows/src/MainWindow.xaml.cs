/*
 * Hosts the main frame and wires the singleton controllers to it. On construction it creates the
 * main controller, finalizes Chromium, and hands the frame's navigation service to the page
 * controller. It then registers each overlay dialog by name in the DialogList or CommonDialogList
 * panel, and only after that initializes the dialog controller. When the frame loads, it tries an
 * automatic login with the saved credentials and then navigates to the top page. Closing asks
 * whether to quit, stay, or return to the top page, and only a quit runs FinalizeWindow.
 */
using System.ComponentModel;

using System.Windows;
using System.Windows.Interop;

using YAHomeWindows.View.Dialog;
using YAHomeWindows.Common;
using YAHomeWindows.Accessor;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Controller;
using YALog;

namespace YAHomeWindows {
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : WindowBase {

		private MainController mMainController;
		/// <summary>
		/// Screen id sent with the close-button tap log; nothing in this class changes it.
		/// </summary>
		private Log_ScreenId screenId = Log_ScreenId.Top;

		public MainWindow() {
			InitializeComponent();

			// Must run after InitializeComponent, because it uses the named elements FrameMain,
			// WaitWall, DialogList and CommonDialogList.
			this.InitializeWindow();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void InitializeWindow() {

			// コントローラ作成
			this.mMainController = new MainController();

			//---------------------------------
			// CefSharp関連
			//---------------------------------
			// Chromium後始末
			CefSharpController.Instance.FinalizeChromium();

			//---------------------------------
			// Page管理
			//---------------------------------
			PageController.Instance.SetNavigationService(this.FrameMain.NavigationService);

			// WebApi通信
			WebApiController.Instance.Initialize(this);

			// BookShelfController初期化
			BookshelfController.Instance.Initialize(this);

			//---------------------------------
			// WaitWall
			//---------------------------------
			var waitWallDialog = new WaitWallDialog();
			// Registers the dialog under its class name in the panel's name scope, and adds it
			// before WaitWallController.Initialize receives this window.
			this.WaitWall.RegisterName(nameof(WaitWallDialog), waitWallDialog);
			this.WaitWall.Children.Add(waitWallDialog);

			// WaitWallController初期化
			WaitWallController.Instance.Initialize(this);

			//---------------------------------
			// Dialog
			//---------------------------------
			var renderingSetting = new RenderingSettingDialog(ButtonType.Close);
			// Each dialog is registered by class name and added to its panel before
			// DialogController.Initialize receives this window.
			this.DialogList.RegisterName(nameof(RenderingSettingDialog), renderingSetting);
			this.DialogList.Children.Add(renderingSetting);

			var loginDialog = new LoginDialog(ButtonType.Close);
			this.DialogList.RegisterName(nameof(LoginDialog), loginDialog);
			this.DialogList.Children.Add(loginDialog);

			var selectPhoto = new PhotoSelectDialog(ButtonType.CustomText);
			this.DialogList.RegisterName(nameof(PhotoSelectDialog), selectPhoto);
			this.DialogList.Children.Add(selectPhoto);

			var selectCover = new CoverSelectDialog(ButtonType.CustomText);
			this.DialogList.RegisterName(nameof(CoverSelectDialog), selectCover);
			this.DialogList.Children.Add(selectCover);

			var previewThumbnailDialog = new PreviewThumbnailDialog();
			this.DialogList.RegisterName(nameof(PreviewThumbnailDialog), previewThumbnailDialog);
			this.DialogList.Children.Add(previewThumbnailDialog);

			var progressBarDialog = new ProgressBarDialog();
			this.DialogList.RegisterName(nameof(ProgressBarDialog), progressBarDialog);
			this.DialogList.Children.Add(progressBarDialog);

			var walkThroughDialog = new WalkThroughDialog(ButtonType.CustomText);
			this.DialogList.RegisterName(nameof(WalkThroughDialog), walkThroughDialog);
			this.DialogList.Children.Add(walkThroughDialog);

			//---------------------------------
			// CommonDialog
			//---------------------------------
			var sendFile = new SendDeviceInfoFileDialog(ButtonType.OK);
			this.CommonDialogList.RegisterName(nameof(SendDeviceInfoFileDialog), sendFile);
			this.CommonDialogList.Children.Add(sendFile);

			var borderCountDialog = new SelectPhotoBorderCountDialog(ButtonType.OK);
			// This dialog is registered in DialogList, not CommonDialogList, so it can be found
			// only through DialogList's name scope.
			this.DialogList.RegisterName(nameof(SelectPhotoBorderCountDialog), borderCountDialog);
			this.DialogList.Children.Add(borderCountDialog);

			var commonDialog = new CommonDialog(ButtonType.YesNo);
			this.CommonDialogList.RegisterName(nameof(CommonDialog), commonDialog);
			this.CommonDialogList.Children.Add(commonDialog);

			// ダイアログコントローラ初期化
			DialogController.Instance.Initialize(this);

			//---------------------------------
			// 共通
			//---------------------------------
			// ウィンドウタイトル
			this.Title = RetailerInfoDataAccessor.Instance.Data.AppTitle;
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		private void FinalizeWindow() {
			RemoteConfigAccessor.Instance.FinishAccess();

			// ダイアログを閉じる
			DialogController.Instance.HideDialogs();

			var userSettings = UserSettingsAccessor.Instance.Settings;
			// An unset UseAutoLogin counts as true, so logout happens only when it is explicitly
			// false and no local save data is in use.
			if (!userSettings.UserInfo.UseAutoLogin.GetValueOrDefault(true) && !userSettings.HasLocalSaveData) {
				// 自動ログインをしない かつ ローカルセーブデータを使用していない場合
				Helper.LoginHelper.DoLogout();
				UserSettingsAccessor.Instance.SaveTempSaveData();
			}
		}

		/// <summary>
		/// 終了確認
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Window_Closing(object sender, CancelEventArgs e) {
			// アプリ終了ボタン
			FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "③", "終了", null);
			var retailerId = RetailerInfoDataAccessor.Instance.RetailerId;
			var message = Properties.Resources.ID000_16;
			// Retailer 9 reads a retailer-specific resource instead: the key becomes "ID000_16_9".
			if (retailerId == 9) {
				var key = $"ID000_16_{retailerId}";
				message = Properties.Resources.ResourceManager.GetString(key);
			}
			var result = DialogController.Instance.ShowAppCloseDialog(message);
			switch (result) {
				case AppCloseType.No:
					//--------------------------
					// 終了しない
					//--------------------------
					YALog.AppLog.Instance.Trace("[1]アプリ終了キャンセル");
					// Setting Cancel keeps the window open.
					e.Cancel = true;
					break;
				case AppCloseType.ReturnTop:
					//--------------------------
					// トップ画面に戻る
					//--------------------------
					YALog.AppLog.Instance.Trace("[2]アプリ終了キャンセル >>>> TOPに戻る");
					// The window stays open, and the browser content is sent back to its top page
					// by a JavaScript call.
					e.Cancel = true;
					// WindowsTopに戻る
					CefSharpController.Instance.CallJS_WindowsTop();
					break;
				case AppCloseType.Close:
				// Any unrecognized result is treated as Close, so FinalizeWindow runs and the
				// window closes.
				default:
					//--------------------------
					// 終了する
					//--------------------------
					YALog.AppLog.Instance.Trace("[3]アプリ終了");
					this.FinalizeWindow();
					break;
			}
		}

		/// <summary>
		/// メインフレームがロードされた
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void Frame_LoadedAsync(object sender, RoutedEventArgs e) {
			// ログインIDかパスワードがない場合はログアウト
			var userInfo = UserSettingsAccessor.Instance.Settings.UserInfo;
			var mailAddress = userInfo.MailAddress;
			var password = userInfo.Password;
			var useAutoLogin = userInfo.UseAutoLogin.GetValueOrDefault(true);
			// Auto-login is tried whenever both the email and the password are saved, whatever
			// UseAutoLogin is; that flag is only passed to the login call. Every path ends by
			// moving to the top page.
			if (!string.IsNullOrEmpty(mailAddress) && !string.IsNullOrEmpty(password)) {
				// 自動ログイン
				var response = await Helper.LoginHelper.DoLoginAsync(mailAddress, password, useAutoLogin);
				// Success needs both a valid response and Authorized; otherwise the saved login is
				// cleared.
				if (response.CheckResponse() && response.Authorized) {
					YALog.AppLog.Instance.Trace("○○○○自動ログインに成功しました。");
				} else {
					YALog.AppLog.Instance.Error(
						$"●●●●自動ログインに失敗しました。Result:{response.Result} Authorized:{response.Authorized}");
					userInfo.DoLogout();
				}
			} else if (!userInfo.CheckNoEncryptedLoginData()) {
				// ログインデータなし
				userInfo.DoLogout();
			}

			// トップに戻る
			PageController.Instance.MovePage(PageType.Top);
		}

		protected override void OnSourceInitialized(System.EventArgs e) {
			base.OnSourceInitialized(e);
			var settings = UserSettingsAccessor.Instance.Settings.AppSetting;
			if (settings.IsSoftWareRendering) {
				// OnSourceInitialized is the first point where the Win32 handle that HwndSource
				// needs exists. The setting is read once per window, so a later change affects
				// only a newly created window.
				var source = HwndSource.FromHwnd((new WindowInteropHelper(this)).Handle);
				if (source != null) {
					source.CompositionTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
				}
				YALog.AppLog.Instance.Info("○○○○ソフトウェアレンダリングで起動します。");
			}
		}
	}
}
