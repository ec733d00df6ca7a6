/*
 * Base class for handlers that exchange JSON. GetRequestJsonData deserializes the body of the
 * first post element and returns default(T) after logging any failure. SetResponseJsonData
 * serializes an object into a UTF-8 response body.
 */
using System.IO;
using System.Linq;
using System.Text;
using CefSharp;
using Newtonsoft.Json;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// Jsonデータ送信ハンドラ
	/// </summary>
	public class JsonDataHandler : global::CefSharp.ResourceHandler
	{
		internal T GetRequestJsonData<T>(global::CefSharp.IPostData postData)
		{
			T jsonData = default(T);
			try
			{
				jsonData = JsonConvert.DeserializeObject<T>(postData.Elements.FirstOrDefault().GetBody());
			}
			catch (System.Exception e)
			{
				YALog.AppLog.Instance.Error(e);
			}
			return jsonData;
		}

		internal void SetResponseJsonData(dynamic jsonObject)
		{
			try
			{
				dynamic result = JsonConvert.SerializeObject(jsonObject);
				var stream = new MemoryStream(Encoding.UTF8.GetBytes(result));
				MimeType = "application/json";
				Stream = stream;
				// The length is the UTF-8 byte count rather than the string length, so multi-byte
				// text such as Japanese is not cut short.
				ResponseLength = stream.Length;
				if (Stream != null && Stream.CanSeek)
				{
					Stream.Position = 0;
				}
			}
			catch (System.Exception e)
			{
				YALog.AppLog.Instance.Error(e);
			}
		}
	}
}
