/*
 * Upload progress bar that reports a percent and also remembers completion. mUploaded turns true
 * once an update reaches 100 and goes back to false only on construction or ResetProgress.
 */
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// UploadProgressBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class UploadProgressBarControl : UserControl
    {
        private bool mUploaded;

        public bool IsUploaded
        {
            get
            {
                // A hidden or collapsed bar counts as uploaded whatever mUploaded holds, so
                // callers need not check visibility.
                if(this.Visibility != Visibility.Visible)
                {
                    return true;
                }
                return mUploaded;
            }
        }

        public UploadProgressBarControl()
        {
            InitializeComponent();

            InitializeControl();
        }

        private void InitializeControl()
        {
            mUploaded = false;
        }

        public void ResetProgress()
        {
            UpdateProgress(0, 1);

            mUploaded = false;
        }

        public void UpdateProgress(int currentValue, int totalValue)
        {
            // A zero or negative total becomes 1, which avoids division by zero.
            if(totalValue <= 0)
            {
                totalValue = 1;
            }

            // Whole percent truncated toward zero, e.g. 99 of 100 gives 99, which keeps the
            // in-progress caption and leaves mUploaded false.
            var progress = (int)((double)currentValue / (double)totalValue * 100);

            ProgressValue.Content = string.Format(Properties.Resources.ID209_05, progress);
            progressBar.Value = progress;

            if (progress < 100)
            {
                UpperCaption.Content = Properties.Resources.ID209_02;
            }
            else
            {
                UpperCaption.Content = Properties.Resources.ID209_04;

                mUploaded = true;
            }
        }
    }
}
