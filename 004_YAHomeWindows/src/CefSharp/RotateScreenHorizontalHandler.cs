/*
 * Resource handler that logs a trace entry, asks the shared CefSharpController to rotate to
 * horizontal on a background task, then returns the base ResourceHandler's result without
 * inspecting the request.
 */
using CefSharp;
using System;
using System.Threading.Tasks;
using YAHomeWindows.Common;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// 横画面遷移ハンドラ
    /// </summary>
    [Obsolete("廃止")]
    public class RotateScreenHorizontalHandler : ResourceHandler
    {
        /// <summary>
        /// リクエスト処理
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            YALog.AppLog.Instance.Trace("<<< 横向き表示を要求する >>>", 17);

            // Not awaited, so the rotation may still be running after this method returns.
            Task.Run(() =>
            {
                CefSharpController.Instance.ChangeRotateScreen(RotateScreenType.Horizontal);
            });

            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RotateScreenHorizontalHandler() : base()
        {
        }
    }
}
