/*
 * Shows or hides a progress display around the Progress control and forwards each current/total
 * pair to it.
 */
using System.Windows.Controls;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// ProgressBarDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressBarDialog : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProgressBarDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログの更新
        /// </summary>
        /// <param name="currentValue">現在値</param>
        /// <param name="totalValue">全体値</param>
        public void UpdateDialog(int currentValue, int totalValue)
        {
            // 全体値が1の場合はダイアログ非表示、完了のみ表示 プリント起動時用
            if (currentValue == 1 && totalValue == 1)
            {
                // For 1 of 1 the control is collapsed and its progress reset instead of drawn. Any
                // other pair, such as 1 of 3, makes it visible and passes both values on.
                Visibility = System.Windows.Visibility.Collapsed;
                Progress.ResetProgress();

                return;
            }

            Visibility = System.Windows.Visibility.Visible;
            Progress.UpdateProgress(currentValue, totalValue);
        }
    }
}
