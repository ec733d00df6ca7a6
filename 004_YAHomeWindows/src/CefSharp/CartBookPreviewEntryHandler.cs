/*
 * Resource handler for a CefSharp request that writes one trace entry to the application log and
 * otherwise leaves all handling to the base ResourceHandler.
 */
using CefSharp;
using System;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// 注文履歴カート追加ハンドラ
    /// </summary>
    [Obsolete("廃止")]
    public class CartBookPreviewEntryHandler : ResourceHandler
    {
        /// <summary>
        /// リクエスト処理
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            // The trace records that an item is being added to the cart from the order history.
            YALog.AppLog.Instance.Trace("<<< 注文履歴からカートに商材を追加する >>>", 12);

            // The request is not read or changed here.
            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CartBookPreviewEntryHandler() : base()
        {
        }
    }
}
