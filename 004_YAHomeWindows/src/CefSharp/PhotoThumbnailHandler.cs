/*
 * Sends the JPEG at a thumbnail path that the factory has already resolved. It answers 200 when
 * the file opens and 500 when it does not.
 */
using System.Net;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// サムネイル要求処理
	/// </summary>
	public class PhotoThumbnailHandler : JpegDataHandler
	{
		/// <summary>
		/// サムネイル画像の格納パス
		/// </summary>
		public string ThumbnailPath { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="thumbnailPath">取得対象サムネイル画像の格納パス</param>
		public PhotoThumbnailHandler(string thumbnailPath)
		{
			ThumbnailPath = thumbnailPath;
		}

		/// <summary>
		/// 指定した画像IDのサムネイル画像のデータを返却する
		/// </summary>
		public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
		{
			YALog.AppLog.Instance.Trace("<<< サムネイル画像を要求する >>>");

			if (SetResponseJpegData(ThumbnailPath))
			{
				// 2592000 seconds is 30 days (2592000 / 86400), so the browser can reuse the
				// thumbnail for that long without requesting it again.
				Headers.Add("Cache-Control", "max-age=2592000");
				StatusCode = (int)HttpStatusCode.OK; // OK
			}
			else
			{
				StatusCode = (int)HttpStatusCode.InternalServerError; // Internal Server Error
			}

			return base.ProcessRequestAsync(request, callback);
		}
	}
}
