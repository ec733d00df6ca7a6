/*
 * Shows transfer progress as a percentage, a bar and an estimated remaining time. Callers reset
 * it, then call UpdateProgress as items finish.
 */
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// ProgressBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class IOProgressBarControl : UserControl
    {
        #region == Constructors ==
        /// <summary>
        /// プログレスバーコントロール
        /// </summary>
        public IOProgressBarControl()
        {
            this.InitializeComponent();

            InitializeControl();
        }

        /// <summary>
        /// コントロールの初期化
        /// </summary>
        private void InitializeControl()
        {
        }
        #endregion

        #region == Publics ==
        public void ResetProgress()
        {
            // Zero of one gives 0 percent and a blank time label.
            UpdateProgress(0, 1);
        }

        public void UpdateProgress(int currentValue, int totalValue, int? uploadRefTime = null, int parallelUploadNum = 1)
        {
            // Clamping avoids division by zero in the percentage and remaining-time calculations
            // below.
            if (totalValue <= 0)
            {
                totalValue = 1;
            }

            if (parallelUploadNum == 0)
            {
                parallelUploadNum = 1;
            }

            if (currentValue == 0 || totalValue == 0 || uploadRefTime == null)
            {
                this.TimeValue.Content = " ";
            }
            else
            {
                // 残りファイル量
                int remainigSize = totalValue - currentValue;

                // Time per finished item multiplied by the remaining items, then divided by 1000
                // and 60. For example, a reference time of 60000 with 10 done, 2 in parallel and
                // 30 in total gives 60000/5×20/1000/60 = 4.
                double october = ((double)uploadRefTime / ((double)currentValue / (double)parallelUploadNum) * remainigSize / 1000.0 / 60.0);

                this.TimeValue.Content = string.Format("{0}", System.Math.Ceiling(october));
            }

            // Truncates toward zero, and values from 91 to 99 are shown as 90. For example, 19 of
            // 20 gives 95, which is shown as 90, so 100 appears only when every item is done.
            var parcent = (int)((double)currentValue / (double)totalValue * 100);

            // アップロード中は90％でキープする
            if (90 < parcent && parcent < 100)
            {
                parcent = 90;
            }
            this.ProgressValue.Text = parcent.ToString();
            this.IOProgressBar.Value = parcent;
        }
        #endregion
    }
}
