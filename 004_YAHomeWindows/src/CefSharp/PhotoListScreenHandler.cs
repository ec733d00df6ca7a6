/*
 * Starts AddPhotoController in a background task when the page asks for the photo list screen, so
 * the response returns without waiting for that work.
 */
using System.Threading.Tasks;
using YAHomeWindows.Controller;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 写真一覧画面表示
	/// </summary>
	public class PhotoListScreenHandler : global::CefSharp.ResourceHandler
	{
		/// <summary>
		/// 画面を返す
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< 写真一覧画面を表示する >>>");

			Task.Run(() =>
			{
				AddPhotoController.Instance.Start();
			});

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
