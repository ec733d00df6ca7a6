/*
 * Shows a percentage progress bar. UpdateProgress turns a current/total pair into a whole percent,
 * writes it to the label and the bar, and switches the caption once 100 is reached.
 */
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// ShareProgressBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ShareProgressBarControl : UserControl
    {
        public ShareProgressBarControl()
        {
            InitializeComponent();

            InitializeControl();
        }

        private void InitializeControl()
        {
        }

        public void ResetProgress()
        {
            UpdateProgress(0, 1);
        }

        public void UpdateProgress(int currentValue, int totalValue)
        {
            // Guards the division; ResetProgress relies on 0 of 1 giving 0 percent.
            if (totalValue <= 0)
            {
                totalValue = 1;
            }

            // Truncates toward zero, e.g. 3 of 8 gives 37.5, shown as 37; a current above the
            // total yields more than 100.
            var progress = (int)((double)currentValue / (double)totalValue * 100);

            ProgressValue.Content = string.Format(Properties.Resources.ID201_26, progress);
            progressBar.Value = progress;

            if (progress < 100)
            {
                UpperCaption.Content = Properties.Resources.ID201_23;
            }
            else
            {
                UpperCaption.Content = Properties.Resources.ID201_25;
            }
        }
    }
}
