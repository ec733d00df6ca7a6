/*
 * Shows the login dialog when the page asks for it and reports the outcome through JavaScript
 * calls, not through this response, which is returned at once. After a successful login it calls
 * CallJS_LoginComplete. Otherwise SelectClose reads the stored query string and calls
 * CallJS_ConfirmDeleteData only when OtherAccounts=true.
 */
using System.Threading.Tasks;
using System.Web;
using YAHomeWindows.Controller;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// ログイン画面表示
	/// </summary>
	public class LoginScreenHandler : global::CefSharp.ResourceHandler
	{
		/// <summary>
		/// クエリストリング
		/// </summary>
		public string QueryString { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queryString">クエリストリング</param>
		public LoginScreenHandler(string queryString) : base(DefaultMimeType)
		{
			QueryString = queryString;
		}

		/// <summary>
		/// ログイン画面表示
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Start("<<< ログインスクリーン処理 >>>");

			// フォト一覧のJavaScriptの通信待ち引きずられ防止を兼ねて、非同期で行っている。
			Task.Run(() =>
			{
				YALog.AppLog.Instance.Start("ログイン画面表示！");
				if (DialogController.Instance.ShowLoginDialog(false))
				{
					YALog.AppLog.Instance.Trace("○○○○ ログイン済");
					CefSharpController.Instance.CallJS_LoginComplete();
				}
				else
				{
					SelectClose();
					YALog.AppLog.Instance.Trace("●●●● 未ログイン");
				}
			});

			return base.ProcessRequestAsync(request, callback);
		}

		/// <summary>
		/// 処理内容判別して、ブラウザを閉じる
		/// ※別アカウント表示としての立ち上げであれば、何もしない。
		/// </summary>
		private void SelectClose()
		{
			// When the request URL had no query, nothing is called.
			if (string.IsNullOrEmpty(QueryString))
			{
				return;
			}

			System.Collections.Specialized.NameValueCollection qs = HttpUtility.ParseQueryString(QueryString);
			if (qs["OtherAccounts"] == "true")
			{
				CefSharpController.Instance.CallJS_ConfirmDeleteData();
			}
		}
	}
}
