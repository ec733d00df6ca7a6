/*
 * Resource handler that logs a trace entry, asks the shared CefSharpController to rotate to
 * vertical on a background task, then returns the base ResourceHandler's result without inspecting
 * the request.
 */
using CefSharp;
using System;
using System.Threading.Tasks;
using YAHomeWindows.Common;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// 縦画面遷移ハンドラ
    /// </summary>
    [Obsolete("廃止")]
    public class RotateScreenVerticalHandler : ResourceHandler
    {
        /// <summary>
        /// リクエスト処理
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            YALog.AppLog.Instance.Trace("<<< 縦向き表示を要求する >>>", 17);

            // Not awaited, so the rotation may still be running after this method returns.
            Task.Run(() =>
            {
                CefSharpController.Instance.ChangeRotateScreen(RotateScreenType.Vertical);
            });

            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RotateScreenVerticalHandler() : base()
        {
        }
    }
}
