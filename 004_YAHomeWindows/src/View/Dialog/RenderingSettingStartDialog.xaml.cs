/*
 * Lets the user toggle software rendering. The checkbox starts from the saved AppSetting, its
 * label follows its state, and Apply or OK writes the value into the user settings and saves them.
 * checkBtn_OnOff both relabels the box and enables Apply, so every caller that wants Apply
 * disabled turns it off afterwards. Cancel and the close button only close, keeping whatever was
 * last applied.
 */
using System.Windows;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Properties;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// RenderingSettingStartDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RenderingSettingStartDialog : WindowBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RenderingSettingStartDialog()
        {
            InitializeComponent();
            var appSetting = UserSettingsAccessor.Instance.Settings.AppSetting;
            checkBtn.IsChecked = appSetting.IsSoftWareRendering;
            // Called with null arguments just to set the initial label. The Apply disable that
            // follows undoes the enable this call performs.
            checkBtn_OnOff(null, null);

            // 適用ボタン無効化
            this.btnApply.IsEnabled = false;
        }

        /// <summary>
        /// 変更 適用する
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            applyOnOff();
            // 適用ボタン無効化
            this.btnApply.IsEnabled = false;
        }

        /// <summary>
        /// OKボタンが押下されたときの処理
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            applyOnOff();

            Close();
        }

        /// <summary>
        /// Cancelボタンが押下されたときの処理
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 閉じるボタンが押下されたときの処理
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// ソフトウェアレンダリング設定を適用する
        /// </summary>
        private void applyOnOff()
        {
            // 設定を保存する
            UserSettingsAccessor.Instance.Settings.AppSetting.IsSoftWareRendering = this.checkBtn.IsChecked ?? false;
            // Relabels after storing the value, which also enables Apply. btnApply_Click disables
            // it again, while OK closes straight away.
            checkBtn_OnOff(null, null);
            UserSettingsAccessor.Instance.Save();
        }

        /// <summary>
        /// チェックボックスの選択状態をコンテンツのテキストに反映する
        /// </summary>
        private void checkBtn_OnOff(object sender, RoutedEventArgs e)
        {
            // ?? binds tighter than ?:, so a null state is treated as unchecked before the label
            // is chosen.
            checkBtn.Content = checkBtn.IsChecked ?? false
                                            ? Properties.Resources.ID308_08_2
                                            : Properties.Resources.ID308_08_3;

            // 適用ボタンを有効化
            this.btnApply.IsEnabled = true;
        }
    }
}
