/*
 * Wraps a generic message dialog on DialogBase: a caller creates it with a button set (Yes/No
 * unless told otherwise), fills in the title, message and button type through the setters, and the
 * base class does the showing. Each button handler records a result in DialogResult and then hands
 * control to the matching base handler.
 */
using System.Windows;

using YAHomeWindows.Common;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// CommonDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CommonDialog : DialogBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonDialog(ButtonType buttonType = ButtonType.YesNo)
            : base(buttonType)
        {
            InitializeComponent();


            // Starts collapsed, so nothing appears until the dialog is shown.
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// タイトルを設定する
        /// </summary>
        /// <param name="title">設定するタイトル</param>
        public void SetTitle(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// 表示メッセージを設定する
        /// </summary>
        /// <param name="message">表示メッセージ</param>
        public void SetMessage(string message)
        {
            txtMessage.Text = message;
        }

        /// <summary>
        /// 表示するボタンの種類を設定する
        /// </summary>
        /// <param name="buttonType">表示するボタンの種類</param>
        public void SetButtonType(ButtonType buttonType)
        {
            DialogButtonType = buttonType;
        }

        /// <summary>
        /// Negative系ボタンが押下されたときの処理
        /// </summary>
        public override void NegativeActionHandler()
        {
            YALog.AppLog.Instance.Trace($"●●●● 否定系ボタンで閉じた");
            // Only the negative path yields false; the neutral and positive paths both yield true.
            // The result is always set before the base handler runs.
            DialogResult = false;
            base.NegativeActionHandler();
        }

        /// <summary>
        /// Neutral系ボタンが押下されたときの処理
        /// </summary>
        public override void NeutralActionHandler()
        {
            YALog.AppLog.Instance.Trace($"○○○○ 中立系ボタンで閉じた");
            DialogResult = true;
            base.NeutralActionHandler();
        }

        /// <summary>
        /// Positive系ボタンが押下されたときの処理
        /// </summary>
        public override void PositiveActionHandler()
        {
            YALog.AppLog.Instance.Trace($"○○○○ 肯定系ボタンで閉じた");
            DialogResult = true;
            base.PositiveActionHandler();
        }

    }
}
