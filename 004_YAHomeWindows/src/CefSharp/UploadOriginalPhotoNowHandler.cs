/*
 * Handles a request to upload original photos now. With a non-empty query string it records the
 * photo IDs through the inherited SetOriginalPhotoIdList, starts the upload through
 * AlbumController and answers 200 with JSON true. An empty query gives 400, and any exception
 * gives 500.
 */
using CefSharp;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// 8.2. オリジナル画像アップロードハンドラ
    /// </summary>
    public class UploadOriginalPhotoNowHandler : UploadOriginalPhotoHandler
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="queryString"></param>
        public UploadOriginalPhotoNowHandler(string queryString) :base(queryString)
        {
            this.QueryString = queryString;
        }

        /// <summary>
        /// ハンドラ実行
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, ICallback callback)
        {
            AppLog.Instance.Trace("<<< オリジナル画像のアップロード要求 >>>");

            try
            {
                if (string.IsNullOrEmpty(this.QueryString))
                {
                    this.StatusCode = 400;
                }
                else
                {
                    // Runs before the upload starts, so if it throws, the upload is skipped and
                    // the status becomes 500.
                    SetOriginalPhotoIdList();

                    // オリジナル画像をアップロード
                    AlbumController.Instance.UploadAsync();

                    // レスポンスを返却
                    var response = new JsonResponse<bool>(true);
                    // The reply does not wait for or report the result of UploadAsync; true means
                    // only that the steps above ran without throwing.
                    this.SetResponseJsonData(response);
                    this.StatusCode = 200;
                }
            }
            catch
            {
                this.StatusCode = 500;
            }
            return base.ProcessRequestAsync(request, callback);
        }
    }
}
