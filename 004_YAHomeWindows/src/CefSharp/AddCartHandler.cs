/*
 * Handles the page's add-to-cart request from the preview by reading SaveId from the URL query and
 * passing it to PageController.DoOrder inside a BookDataBase. It then always answers 200 with a
 * JSON body of success true.
 */
using System;
using System.Net;
using System.Web;
using YAHomeWindows.Controller;
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 指定商品をカートに追加する処理
	/// </summary>
	public class AddCartHandler : JsonDataHandler
	{
		/// <summary>
		/// 指定商品をカートに追加する処理
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< プレビューからカートに商材を追加する >>>");

			Uri u = new Uri(request.Url);
			// A missing SaveId key gives null, which is passed on unchanged, and the reply still
			// reports success.
			string saveId = HttpUtility.ParseQueryString(u.Query)["SaveId"];
			YALog.AppLog.Instance.DebugWriteLine("SaveId:" + saveId);

			BookDataBase config = new BookDataBase()
			{
				SaveId = saveId
			};

			PageController.Instance.DoOrder(config);

			var obj = new
			{
				success = true
			};

			SetResponseJsonData(obj);
			StatusCode = (int)HttpStatusCode.OK;
			return base.ProcessRequestAsync(request, callback);
		}
	}
}
