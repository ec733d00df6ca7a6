/*
 * Dialog that turns software rendering on or off and stores the choice in the user settings.
 * InitializeDialog copies the saved flag into the check box; the check box handler relabels it and
 * enables Apply; Apply or OK writes the flag back and saves. Cancel and Close only hide the
 * dialog, so a change that was not applied is not stored.
 */
namespace YAHomeWindows.View.Dialog
{
    using System.Windows;
    using System.Windows.Controls;
    using YAHomeWindows.Accessor;
    using YAHomeWindows.CefSharp;
    using YAHomeWindows.Common;
    using YAHomeWindows.Model;

    /// <summary>
    /// ソフトウレンダリングダイアログの相互作用ロジック
    /// </summary>
    public partial class RenderingSettingDialog : DialogBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="buttonType">選択ボタン区分</param>
        public RenderingSettingDialog(ButtonType buttonType = ButtonType.Close)
            : base(buttonType)
        {
            this.InitializeComponent();
            // The dialog starts hidden, and the check box holds the saved value only after
            // InitializeDialog has run.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// ダイアログを初期化する
        /// </summary>
        public void InitializeDialog()
        {
            AppSetting aAppSetting = UserSettingsAccessor.Instance.Settings.AppSetting;
            checkBtn.IsChecked = aAppSetting.IsSoftWareRendering;
            // checkBtn_OnOff always enables Apply, so Apply is disabled after it; swapping these
            // two lines would leave Apply enabled with nothing changed.
            this.checkBtn_OnOff(null, null);
            this.btnApply.IsEnabled = false;
        }

        /// <summary>
        /// ネガティブ処理
        /// </summary>
        public override void NegativeActionHandler()
        {
            DialogResult = false;
            base.NegativeActionHandler();
        }

        /// <summary>
        /// 適用ボタン押下
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            this.applyOnOff();
            // applyOnOff re-enables Apply through checkBtn_OnOff, so it is disabled again here
            // once the value is saved.
            this.btnApply.IsEnabled = false;
        }

        /// <summary>
        /// Okボタン押下
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.applyOnOff();
            HideDialog();
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            HideDialog();
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            HideDialog();
        }

        /// <summary>
        /// オン/オフを反映
        /// </summary>
        private void applyOnOff()
        {
            // IsChecked.Value needs a true or false state; an indeterminate check box (null) would
            // throw here before anything is saved.
            UserSettingsAccessor.Instance.Settings.AppSetting.IsSoftWareRendering = checkBtn.IsChecked.Value;
            this.checkBtn_OnOff(null, null);
            UserSettingsAccessor.Instance.Save();
        }

        /// <summary>
        /// チェック処理
        /// </summary>
        private void checkBtn_OnOff(object sender, RoutedEventArgs e)
        {
            checkBtn.Content = checkBtn.IsChecked.Value ? Properties.Resources.ID308_08_2 : Properties.Resources.ID308_08_3;
            this.btnApply.IsEnabled = true;
        }
    }
}
