/*
 * Shows a modal two-button prompt and returns which button closed it: true for the positive
 * button, false for the negative one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Common;

namespace YAHomeWindows.View.Windows
{
    /// <summary>
    /// MessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageWindow : WindowBase
    {
        /// <summary>
        /// モーダルで呼ばれることに固定しています。
        /// true : ユーザオペレーション
        /// false : エラー・キャンセル
        /// </summary>
        public MessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses ShowDialog because the button handlers set DialogResult, which WPF allows only on a
        /// window opened as a dialog.
        /// </summary>
        public bool ShowModalDialog()
        {
            // Closing the dialog without either button leaves DialogResult null, which becomes
            // false here.
            return this.ShowDialog().GetValueOrDefault();
        }

        #region Event Hanlder

        /// <summary>  負 </summary>
        private void NegativeButton_Click(object sender, RoutedEventArgs e)
        {
            // モーダルダイアログの結果を設定
            this.DialogResult = false;

            Close();
        }

        /// <summary> 正</summary>
        private void PositiveButton_Click(object sender, RoutedEventArgs e)
        {
            // モーダルダイアログの結果を設定
            this.DialogResult = true;

            Close();
        }

        #endregion
    }
}
