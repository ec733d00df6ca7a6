/*
 * Returns the tutorial status, which user settings store as a JSON string, by parsing it and
 * serializing it again as the response body.
 */
using System.Net;
using Newtonsoft.Json;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// チュートリアル表示ステータス取得
	/// </summary>
	public class TutorialStatusHandler : JsonDataHandler
	{
		/// <summary>
		/// チュートリアル表示ステータス取得
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< チュートリアル表示ステータス情報を要求された >>>");

			try
			{
				string jsonString = UserSettingsAccessor.Instance.Settings.TutorialStatus;
				dynamic jsonObject = null;
				// An empty or missing setting leaves null, which is sent as the JSON literal null
				// with 200. Stored JSON that fails to parse throws and gets 500.
				if (!string.IsNullOrEmpty(jsonString))
				{
					jsonObject = JsonConvert.DeserializeObject(jsonString);
				}
				SetResponseJsonData(jsonObject);
				StatusCode = (int)HttpStatusCode.OK;
			}
			catch
			{
				StatusCode = (int)HttpStatusCode.InternalServerError;
			}

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
