/*
 * Resource handler for a CefSharp request that only records a trace entry, then lets the base
 * ResourceHandler produce the response and return value.
 */
using CefSharp;
using System;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// TOP画面からカート購入画面へ遷移するハンドラ
    /// </summary>
    [Obsolete("廃止")]
    public class CartOrderCountSelectEntryHandler : ResourceHandler
    {
        /// <summary>
        /// リクエスト処理
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            // The trace records that the cart is being shown from the top screen.
            YALog.AppLog.Instance.Trace("<<< TOP画面からカートを表示する >>>",12);

            // No response data is set here, so the result is whatever the base produces.
            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CartOrderCountSelectEntryHandler() : base()
        {
        }
    }
}
