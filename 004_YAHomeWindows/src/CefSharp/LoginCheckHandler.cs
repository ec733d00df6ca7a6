/*
 * Tells the page whether a stored login is usable. When the saved login passes
 * DoPreAuthorizeCheck, it returns the password, mail address, token, secure-token name and value
 * and session value as JSON with 200. Otherwise it returns 401 with no body.
 */
using System.Net;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// ログインチェック結果
	/// </summary>
	public class LoginCheckHandler : JsonDataHandler
	{
		/// <summary>
		/// ログインチェック結果
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< ログインチェック処理 >>>");

			// A null login is treated the same as a failed check.
			LoginInfo loginInfo = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
			if (loginInfo != null && loginInfo.DoPreAuthorizeCheck())
			{
				var obj = new
				{
					password = loginInfo.Password,
					email = loginInfo.MailAddress,
					token = loginInfo.Token,
					tokenName = loginInfo.GetDwSecureTokenName(),
					tokenVal = loginInfo.GetDwSecureTokenValue(),
					dwsid = loginInfo.GetDwSidValue()
				};
				SetResponseJsonData(obj);
				StatusCode = (int)HttpStatusCode.OK;
			}
			else
			{
				StatusCode = (int)HttpStatusCode.Unauthorized;
			}

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
