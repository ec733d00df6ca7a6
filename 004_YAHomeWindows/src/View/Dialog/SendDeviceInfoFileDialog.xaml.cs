/*
 * Dialog showing a message and a file name, using OK buttons by default and collapsed until shown.
 * Only the positive handler is overridden, so it alone sets DialogResult in this class, to true,
 * before passing control to the base handler.
 */
using System.Windows;

using YAHomeWindows.Common;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// SendDeviceInfoFileDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SendDeviceInfoFileDialog : DialogBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendDeviceInfoFileDialog(ButtonType buttonType = ButtonType.OK)
            : base(buttonType)
        {
            InitializeComponent();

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
        /// 表示ファイル名を設定する
        /// </summary>
        /// <param name="fileName">表示ファイル名</param>
        public void SetFileName(string fileName)
        {
            // The file name has its own text block, separate from the message set by SetMessage.
            txtFileName.Text = fileName;
        }


        /// <summary>
        /// Positive系ボタンが押下されたときの処理
        /// </summary>
        public override void PositiveActionHandler()
        {
            DialogResult = true;
            base.PositiveActionHandler();
        }

    }
}
