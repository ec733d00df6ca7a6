/*
 * Records which original photos the page needs uploaded. The comma-separated PhotoId value in the
 * query becomes a list of PhotoIdItem, which replaces the current edit album's OriginalPhotoIdList
 * and is saved. The page then gets success true with 200. An empty query string gets 400, and any
 * exception, including a missing PhotoId key, gets 500.
 */
using System.Collections.Generic;
using System.Net;
using System.Web;
using YAHomeWindows.Accessor;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// オリジナル画像のアップロード要求
	/// </summary>
	public class UploadOriginalPhotoHandler : JsonDataHandler
	{
		/// <summary>
		/// クエリストリング
		/// </summary>
		public string QueryString { get; internal set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queryString"></param>
		public UploadOriginalPhotoHandler(string queryString)
		{
			QueryString = queryString;
		}

		/// <summary>
		/// （編集に）必要なオリジナル画像のIDを指定してアップロードを開始
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< オリジナル画像のアップロード要求 >>>");

			try
			{
				if (string.IsNullOrEmpty(QueryString))
				{
					StatusCode = (int)HttpStatusCode.BadRequest; // Bad Request
				}
				else
				{
					SetOriginalPhotoIdList();

					var obj = new
					{
						success = true
					};
					SetResponseJsonData(obj);
					StatusCode = (int)HttpStatusCode.OK; // OK
				}
			}
			catch
			{
				StatusCode = (int)HttpStatusCode.InternalServerError; // Internal Server Error
			}

			return base.ProcessRequestAsync(request, callback);
		}

		/// <summary>
		/// 必要な画像のIDリスト作成
		/// </summary>
		/// <returns></returns>
		internal List<PhotoIdItem> SetOriginalPhotoIdList()
		{
			var qs = HttpUtility.ParseQueryString(QueryString);
			// Empty entries are kept, so PhotoId=a,,b gives three items, the second with an empty
			// ID.
			string[] ids = qs["PhotoId"].Split(',');

			var result = new List<PhotoIdItem>();
			foreach (var photoId in ids)
			{
				result.Add(new PhotoIdItem() { PhotoId = photoId });
			}
			// The list is assigned before Save is called, so the saved album data includes it.
			TempAlbumInfoAccessor.Instance.CurrentEditAlbum.OriginalPhotoIdList = result;
			TempAlbumInfoAccessor.Instance.Save();
			return result;
		}
	}
}
