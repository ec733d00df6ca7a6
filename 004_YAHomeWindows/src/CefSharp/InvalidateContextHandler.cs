/*
 * Turns off the browser's right-click menu by emptying the menu model before it is shown. The
 * other callbacks return false or do nothing, so CefSharp's default handling goes ahead with no
 * items to show.
 */
using CefSharp;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 右クリックメニュー制御
	/// </summary>
	public class InvalidateContextHandler : IContextMenuHandler
	{
		public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
		{
			// メニューをクリアすることで、右クリックで表示されるメニューを無効にしている。
			model.Clear();
		}

		/// <summary>
		/// Returning false leaves command handling to CefSharp.
		/// </summary>
		public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
		{
			// 特にすることなし
			return false;
		}

		public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
		{
			// 特にすることなし
		}

		public bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
		{
			// 特にすることなし
			return false;
		}
	}
}
