/*
 * Handles the top-screen request by calling PageController.DeleteLocalDataAndMoveTopPage in a
 * background task, so the response does not wait for the deletion or the page change.
 */
using System.Threading.Tasks;
using YAHomeWindows.Controller;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// TOP画面表示
	/// </summary>
	public class TopScreenHandler : global::CefSharp.ResourceHandler
	{
		/// <summary>
		/// クエリストリング
		/// </summary>
		public string QueryString { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queryString"></param>
		public TopScreenHandler(string queryString) : base(DefaultMimeType)
		{
			QueryString = queryString;
		}

		/// <summary>
		/// TOP画面に遷移
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< TOP画面に遷移する >>>");

			// The reply is sent before the deletion finishes, so it says nothing about whether the
			// deletion succeeded.
			Task.Run(() =>
			{
				PageController.Instance.DeleteLocalDataAndMoveTopPage();
			});

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
