/*
 * Dialog with a top message and two side texts, using OK buttons by default and collapsed until
 * shown. The caller sets the title, texts and buttons. Closing through cancel gives DialogResult
 * false and closing through OK gives true, each set before the base handler runs.
 */
using System.Windows;

using YAHomeWindows.Common;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// SelectPhotoBorderCountDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SelectPhotoBorderCountDialog : DialogBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectPhotoBorderCountDialog(ButtonType buttonType = ButtonType.OK)
            : base(buttonType)
        {
            InitializeComponent();


            Visibility = Visibility.Collapsed;
        }

        public void SetTitle(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Fills the three text blocks in one call, each argument going straight to its own block.
        /// </summary>
        public void SetMessage(string topMessage, string leftMessage, string rightMessage)
        {
            TopText.Text = topMessage;
            LeftText.Text = leftMessage;
            RightText.Text = rightMessage;
        }

        public void SetButtonType(ButtonType buttonType)
        {
            DialogButtonType = buttonType;
        }

        /// <summary>
        /// No neutral handler is overridden here, so only these two handlers set DialogResult in
        /// this class.
        /// </summary>
        public override void NegativeActionHandler()
        {
            YALog.AppLog.Instance.Trace($"●●●● [キャンセル]で閉じた");
            DialogResult = false;
            base.NegativeActionHandler();
        }

        public override void PositiveActionHandler()
        {
            YALog.AppLog.Instance.Trace($"○○○○ [OK]で閉じた");
            DialogResult = true;
            base.PositiveActionHandler();
        }

    }
}
