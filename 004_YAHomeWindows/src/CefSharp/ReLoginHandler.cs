/*
 * Responds to a forced-logout notice from the browser by running the overtime logout process, then
 * lets the base JSON handler send its default response.
 */
using CefSharp;
using YALog;
using YAHomeWindows.Helper;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// 強制ログアウト通知を受信するハンドラ
    /// </summary>
    class ReLoginHandler : JsonDataHandler
    {
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            AppLog.Instance.Trace("<<< Relogin >>>");
            // 強制ログアウト処理
            LoginHelper.OverTimeLogoutProcess();

            return base.ProcessRequestAsync(request, callback);
        }
    }
}
