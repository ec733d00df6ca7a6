/*
 * Moves the app to the term page in a background task, so the request returns without waiting.
 * Within that task, AutoLayoutController.Stop is called before the page move.
 */
using System.Threading.Tasks;
using YAHomeWindows.Controller;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 写真範囲選択画面表示
	/// </summary>
	public class SelectTermScreenHandler : global::CefSharp.ResourceHandler
	{
		/// <summary>
		/// 画面を返す
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< 写真範囲選択画面に遷移する >>>");

			Task.Run(() =>
			{
				// 自動レイアウトのフラグをON状態から遷移する場合はStopさせる
				AutoLayoutController.Instance.Stop();
				PageController.Instance.MovePage(PageType.Term);
			});

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
