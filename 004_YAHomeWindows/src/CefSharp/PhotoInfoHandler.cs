/*
 * Sends the current edit album's added-photo metadata to the page as a JSON array, after
 * converting it with DataConverter.ToAddPhotoMetaDataList.
 */
using System.Collections.Generic;
using System.Net;
using YAHomeWindows.Accessor;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// 画像情報送信
	/// </summary>
	public class PhotoInfoHandler : JsonDataHandler
	{
		/// <summary>
		/// フォト一覧用JSON要求
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< 画像情報を要求する >>>");

			List<PhotoMetaData> photoList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.AddPhotoMetaDataList;
			// A null list gets 500 with no body, while an empty list still gets 200 and an empty
			// JSON array.
			if (photoList != null)
			{
				List<AddPhotoMetaData> list = DataConverter.ToAddPhotoMetaDataList(photoList);
				SetResponseJsonData(list);
				StatusCode = (int)HttpStatusCode.OK;
			}
			else
			{
				StatusCode = (int)HttpStatusCode.InternalServerError;
			}

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
