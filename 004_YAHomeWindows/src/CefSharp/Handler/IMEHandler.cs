/*
 * Extends the WPF IME keyboard handler so that pressing Space while the IME owns the key can
 * insert a full-width space. The page's script is asked for its input state, and the space is
 * committed at the reported cursor only when no composition is in progress. Default key handling
 * runs afterwards.
 */
using CefSharp.Wpf;
using CefSharp.Wpf.Experimental;
using CefSharp;
using System.Threading.Tasks;
using System.Windows.Input;

namespace YAHomeWindows.CefSharp.Handler
{
    public class IMEHandler : WpfImeKeyboardHandler
    {
        public IMEHandler(ChromiumWebBrowser owner) : base(owner) { }

        /// <summary>
        /// 外部プロセス入力を制御するメソッド
        /// </summary>
        public override async void HandleKeyPress(KeyEventArgs e)
        {
            //　キー入力完了時
            if (e.KeyboardDevice.IsKeyDown(Key.Space) &&
                e.RoutedEvent.Name.Equals("PreviewKeyDown") &&
                e.Key == Key.ImeProcessed)
            {
                // IME入力中ではない

                var canAddSpace = false;
                var cursorPosition = 0;

                // 入力要素情報取得
                dynamic textInputInfo = await GetTextInputInfo();
                // If the script call fails or returns null, canAddSpace stays false and no space
                // is inserted.
                if (textInputInfo != null)
                {
                    canAddSpace = !textInputInfo.isProcessing;
                    cursorPosition = textInputInfo.cursorPosition;
                }

                if (canAddSpace)
                {
                    var host = this.owner.GetBrowser().GetHost();
                    // A zero-length range at the cursor (position 5 gives 5..5) inserts the text
                    // without replacing anything.
                    var range = new global::CefSharp.Structs.Range(cursorPosition, cursorPosition);
                    host.ImeCommitText("　", range, cursorPosition);
                }
            }

            // Because the method is async void, the caller has already returned by the time this
            // line runs after the await.
            base.HandleKeyPress(e);
        }

        /// <summary>
        /// 入力テキスト情報を取得する
        /// </summary>
        public async Task<dynamic> GetTextInputInfo()
        {
            // The script's result must carry isProcessing and cursorPosition fields, which are
            // read above.
            var response = await (owner as IWebBrowser).EvaluateScriptAsync("getInputTextInfomation();");
            if (response.Success && response.Result != null)
            {
                return response.Result;


            }
            return null;
        }
    }
}
