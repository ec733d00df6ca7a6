/*
 * Login dialog. It fills in the mail address and auto-login choice from saved user settings and
 * logs in through LoginHelper. On success it may convert temporary save data into the member's
 * save data before closing with a positive result. InitializeDialog should run before each
 * showing, since it sets mNeedSave and clears the password and the result. A failed or incomplete
 * attempt leaves the dialog open, and the link handlers hand off to LoginHelper.
 */
using System.Windows;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// LoginDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LoginDialog : DialogBase
    {
        /// <summary>
        /// ログイン後に一時保存データを会員の保存データにするか
        /// </summary>
        private bool mNeedSave;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoginDialog(ButtonType buttonType = ButtonType.Close)
            : base(buttonType)
        {
            InitializeComponent();
            UseCloseButton = true;
            // The dialog starts collapsed and stays hidden until it is shown.
            this.Visibility = Visibility.Collapsed;

            // 会員登録の文言は提携先ごとに異なる
            var text = Properties.Resources.ResourceManager.GetString($"ID303_07_{RetailerInfoDataAccessor.Instance.RetailerId}");
            // The resource key ends with the retailer ID; if no string exists for it, the text
            // from the XAML is kept.
            if (!string.IsNullOrEmpty(text))
            {
                RegisterUserText.Text = text;
            }
        }

        /// <summary>
        /// ダイアログを初期化する
        /// </summary>
        /// <param name="needSave">ログイン後に一時保存データを保存データにするか</param>
        public void InitializeDialog(bool needSave)
        {
            mNeedSave = needSave;
            ResetDialog();
            var userInfo = UserSettingsAccessor.Instance.Settings.UserInfo;
            // A missing mail address shows as empty, and an unset auto-login preference defaults
            // to checked.
            txtMailAddress.Text = userInfo.MailAddress ?? string.Empty;
            chkAutoLogin.IsChecked = userInfo.UseAutoLogin ?? true;
        }

        /// <summary>
        /// 入力と結果をリセットする
        /// </summary>
        public void ResetDialog()
        {
            // Clearing the password stops a previous entry from being reused. Resetting
            // DialogResult and IsPositiveAction makes a close without login read as a cancel.
            txtPassword.Clear();
            DialogResult = false;
            IsPositiveAction = false;
        }

        /// <summary>
        /// 閉じる（ログインしない）
        /// </summary>
        public override void NegativeActionHandler()
        {
            // The result is set before the base handler runs, so closing reports false.
            DialogResult = false;
            base.NegativeActionHandler();
        }

        /// <summary>
        /// ログインボタン押下
        /// </summary>
        private async void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the mail address is trimmed. If either field is empty, the handler returns
            // silently with no message.
            var mailAddress = txtMailAddress.Text.Trim();
            var password = txtPassword.Password;
            if (string.IsNullOrEmpty(mailAddress) || string.IsNullOrEmpty(password))
            {
                return;
            }

            // IsChecked is nullable, so only an explicit true enables auto-login.
            var response = await LoginHelper.DoLoginAsync(mailAddress, password, chkAutoLogin.IsChecked == true);
            // A null response, a failed response check and an unauthorized login are all handled
            // by LoginFail, and the dialog stays open.
            if (response == null || !response.CheckResponse() || !response.Authorized)
            {
                LoginHelper.LoginFail();
                return;
            }

            // 未ログインで作った一時保存データを、ログインした会員の保存データにする
            if (mNeedSave && BookshelfController.Instance.HasTempData)
            {
                // The conversion is awaited so it finishes before the dialog closes; it runs only
                // when the dialog was opened with needSave and temporary data exists.
                await AlbumController.Instance.ConvertSaveDataAsync();
            }
            // DialogResult is set before PositiveActionHandler so the caller sees true.
            DialogResult = true;
            PositiveActionHandler();
        }

        /// <summary>
        /// 新規会員登録
        /// </summary>
        private void RegisterUser_Click(object sender, RoutedEventArgs e)
        {
            LoginHelper.RegisterUser();
        }

        /// <summary>
        /// パスワードを忘れた時
        /// </summary>
        private void ForgetPassword_Click(object sender, RoutedEventArgs e)
        {
            LoginHelper.ForgetPassword();
        }

        /// <summary>
        /// 会員のパスワード登録
        /// </summary>
        private void RegisterPassword_Click(object sender, RoutedEventArgs e)
        {
            LoginHelper.RegisterPassword();
        }
    }
}
