/*
 * Answers a browser request by asking CefSharpController to write out the local save data, then
 * replies 200. The outcome of that write is not examined here.
 */
using CefSharp;
using YALog;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// ローカル保存データ強制保存ハンドラ
    /// </summary>
    public class LocalSaveDataForceHandler : ResourceHandler
    {
        /// <summary>
        /// ローカル保存データ要求
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, ICallback callback)
        {
            AppLog.Instance.Trace("<<< ローカル保存データを強制保存する >>>");

            // ローカル保存データを出力
            CefSharpController.Instance.OutputLocalSaveDataAsync();

            StatusCode = 200;
            return base.ProcessRequestAsync(request, callback);
        }
    }
}
