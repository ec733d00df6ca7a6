/*
 * Picks a resource handler for each intercepted https request by comparing its lower-cased URL
 * path with the JS_Actions constants. Handlers that need it get the raw query string, leading '?'
 * included. Unknown paths, thumbnail requests with no usable file and the album-edit-data path get
 * null, which leaves the request to CefSharp's default handling. Most cases only build a handler,
 * and the work happens when CefSharp later calls its ProcessRequestAsync.
 */
using System;
using System.Threading.Tasks;
using YAHomeWindows.Helper;
using YAHomeWindows.Controller;
using YAHomeWindows.Accessor;
using System.Web;

namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// HTTPSハンドラーファクトリ
	/// </summary>
	public class HttpsHandlerFactory : global::CefSharp.ISchemeHandlerFactory
	{
		public const string SchemeName = "https";

		/// <summary>
		/// 入力されたポストURLによって処理するHandlerを切り替える。
		/// </summary>
		public global::CefSharp.IResourceHandler Create(
				global::CefSharp.IBrowser browser, global::CefSharp.IFrame frame, string schemName, global::CefSharp.IRequest request)
		{
			string queryString = string.Empty;
			string path = string.Empty;
			try
			{
				Uri u = new Uri(request.Url);
				queryString = u.Query;
				path = u.AbsolutePath;
			}
			catch (Exception)
			{
				queryString = request.Url.IndexOf("?") != -1 ? "?" + request.Url.Split('?')[1] : string.Empty;
				string url = request.Url.Replace("://", string.Empty);
				path = url.Substring(url.IndexOf('/')).Replace(queryString, string.Empty);
			}

			// Lower-casing lets mixed-case paths match, because every constant is lower case.
			switch (path.ToLower())
			{
				// ログインチェック処理
				case JS_Actions.LOGIN_CHECK:
					return new LoginCheckHandler();

				// ログインスクリーンへ遷移
				case JS_Actions.LOGIN_SCREEN:
					return new LoginScreenHandler(queryString);

				// 再度ログインを促すダイアログを表示
				case JS_Actions.RE_LOGIN:
					return new ReLoginHandler();

				// 期間選択スクリーンへ遷移
				case JS_Actions.SELECT_TERM_SCREEN:
					return new SelectTermScreenHandler();

				// サムネイル画像データ取得
				case JS_Actions.PHOTO_THUMBNAIL:
					return CreatePhotoThumbnailHandler(queryString);

				// 写真一覧スクリーンへ遷移
				case JS_Actions.PHOTO_LIST_SCREEN:
					return new PhotoListScreenHandler();

				// 写真一覧情報取得
				case JS_Actions.PHOTO_INFO:
					return new PhotoInfoHandler();

				// 編集に必要なオリジナル画像のIDを指定してアップロードを開始
				case JS_Actions.UPLOAD_ORIGINAL_PHOTO:
					return new UploadOriginalPhotoHandler(queryString);

				// オリジナル画像のアップロードを即時開始
				case JS_Actions.UPLOAD_ORIGINAL_PHOTO_NOW:
					return new UploadOriginalPhotoNowHandler(queryString);

				// 現在編集中の期間に存在するオリジナルの写真チェック
				case JS_Actions.EXISTING_PHOTO_CHECK:
					return new ExistingPhotoCheckHandler(queryString);

				// ローカル保存データ全削除
				case JS_Actions.LOCAL_SAVE_DATA_FORCE:
					return new LocalSaveDataForceHandler();

				// 指定画面へ遷移後、翌年アルバムデータ全削除
				case JS_Actions.TOP_SCREEN:
					return new TopScreenHandler(queryString);

				// チュートリアルステータス取得
				case JS_Actions.TUTORIAL_STATUS:
					return new TutorialStatusHandler();

				// カートに追加
				case JS_Actions.ADD_CART:
					return new AddCartHandler();

				// WebViewをフルスクリーンサイズにする
				case JS_Actions.ALBUM_EDIT_DATA:
					// The full-screen switch starts in the background, and break then falls
					// through to the null return, so this request itself is not intercepted.
					WebViewFullScreen();
					break;

				// 写真一覧画面の印刷
				case JS_Actions.PRINT_IMAGE_IDS:
					return new PrintImageIdsHandler(queryString);

				// アナリティクス用データ送信
				case JS_Actions.SEND_ANALYTICS_LOG:
					return new AnalyticsLogHandler(queryString);
			}
			return null;
		}

		/// <summary>
		/// サムネイル画像取得用のReaponseHandlerを生成
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		private PhotoThumbnailHandler CreatePhotoThumbnailHandler(string queryString)
		{
			// An empty or null path means no thumbnail was found, so no handler is created.
			string path = CheckPhotoThumbnail(queryString);
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			return new PhotoThumbnailHandler(path);
		}

		/// <summary>
		/// サムネイル画像の存在チェック
		/// </summary>
		/// <param name="queryString"></param>
		/// <returns></returns>
		private string CheckPhotoThumbnail(string queryString)
		{
			string foundPath = string.Empty; // 見つからなかったら空白。
			System.Collections.Specialized.NameValueCollection qs = HttpUtility.ParseQueryString(queryString);
			string photoId = qs["photoId"];
			string imageFilter = qs["imageFilter"];

			// Only imageFilter=0 triggers the lookup. A missing or different value keeps the empty
			// string, which leads to a null handler.
			if ("0".Equals(imageFilter))
			{
				foundPath = ThumbnailHelper.CheckPhotoThumbnail(photoId);
			}

			return foundPath;
		}

		/// <summary>
		/// WebViewをフルスクリーンサイズにする
		/// </summary>
		private void WebViewFullScreen()
		{
			// Runs off the calling thread so that Create returns without waiting for the page
			// controller.
			Task.Run(() =>
			{
				PageController.Instance.WebViewFullScreen();
			});
		}
	}
}
