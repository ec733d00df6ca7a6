/*
 * Answers the page with the IDs of photos whose original image cannot be used. The factory passes
 * in the raw query string, ProcessRequestAsync checks that it is present, and
 * CheckOriginalImageExists looks up each listed ID in the current edit album's photo metadata. An
 * ID is reported when its original file is absent or when ThumbnailHelper.ComparePhoto returns
 * false for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using YAHomeWindows.Accessor;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 現在編集中の期間に存在するオリジナルの写真チェック
	/// </summary>
	public class ExistingPhotoCheckHandler : JsonDataHandler
	{
		/// <summary>
		/// クエリストリング
		/// </summary>
		public string QueryString { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queryString"></param>
		public ExistingPhotoCheckHandler(string queryString)
		{
			QueryString = queryString;
		}

		/// <summary>
		/// 現在編集中の期間に存在するオリジナルの写真チェック
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			try
			{
				// An empty query string gets 400 with no JSON body.
				if (string.IsNullOrEmpty(QueryString))
				{
					StatusCode = (int)HttpStatusCode.BadRequest; // Bad Request
				}
				else
				{
					var obj = new
					{
						success = true,
						existingPhotoIdList = CheckOriginalImageExists()
					};
					SetResponseJsonData(obj);
					StatusCode = (int)HttpStatusCode.OK; // OK
				}
			}
			catch
			{
				// Any exception ends here with 500, such as the Split throwing when the PhotoId
				// key is missing.
				StatusCode = (int)HttpStatusCode.InternalServerError; // Internal Server Error
			}

			return base.ProcessRequestAsync(request, callback);
		}

		/// <summary>
		/// オリジナル画像の存在確認
		/// </summary>
		/// <returns></returns>
		private List<PhotoIdItem> CheckOriginalImageExists()
		{
			var qs = HttpUtility.ParseQueryString(QueryString);
			string[] ids = qs["PhotoId"].Split(',');

			List<PhotoMetaData> photoMetaDataList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;

			List<PhotoIdItem> result = new List<PhotoIdItem>();
			foreach (var photoId in ids)
			{
				// A null metadata list or no matching entry gives a null path, and File.Exists
				// returns false for null, so the ID is reported. For example, with PhotoId=a,b,
				// where a has no file and b exists and passes ComparePhoto, the list holds a
				// alone.
				string orgFilePath = photoMetaDataList?.Find((m) => m.PhotoId == photoId)?.OriginalFilePath;
				// オリジナル画像の存在確認
				if (!File.Exists(orgFilePath))
				{
					YALog.AppLog.Instance.Error("[1]PhotoId:" + photoId + " FilePath:" + orgFilePath);
					result.Add(new PhotoIdItem() { PhotoId = photoId });
					continue;
				}

				// オリジナル画像の更新日時をチェック
				if (!ThumbnailHelper.ComparePhoto(photoId, orgFilePath))
				{
					YALog.AppLog.Instance.Error("[2]PhotoId:" + photoId + " FilePath:" + orgFilePath);
					result.Add(new PhotoIdItem() { PhotoId = photoId });
				}
			}
			return result;
		}
	}
}
