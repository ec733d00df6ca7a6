/*
 * Downloads images over HTTP and writes each one to a local file, with a cap on how many downloads
 * run at once. The public parallel method wraps each URL and path pair in a task gated by a
 * semaphore, and hands the pair to the single-item method. Every task uses the one HttpClient
 * created in the constructor. Each item's outcome comes back as a result value rather than an
 * exception, so one failed download does not stop the others. Dispose releases the shared client
 * and clears the field, so it belongs after every download has completed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using YALog;
using YAHomeWindows.Common;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// Web上の画像をストレージに保存するアクセスクラス
    /// </summary>
    public class WebDataAccessor : IDisposable
    {
        #region メンバ変数
        /// <summary>HTTPクライアント</summary>
        private HttpClient mClient;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WebDataAccessor()
        {
            // One client from WebApiAccessor.CreateHttpClient is reused for every request this
            // instance makes, including all the concurrent ones.
            mClient = WebApiAccessor.CreateHttpClient();
        }

        /// <summary>
        /// リソースの開放
        /// </summary>
        public void Dispose()
        {
            // The null check lets Dispose be called more than once; a second call does nothing.
            if (mClient != null)
            {
                mClient.Dispose();
                mClient = null;
            }
        }

        /// <summary>
        /// Web画像を並列で取得し、それぞれの保存パスに書き込む
        /// </summary>
        /// <param name="urlPathList">Key：Web画像のURL、Value：保存パス</param>
        /// <param name="parallelNumber">並列数</param>
        /// <param name="isRewrite">保存済みのファイルを上書きするか</param>
        /// <returns>辞書のキーと同じ順の結果</returns>
        public async Task<WebDataAccessResult[]> GetAllWebImageToStrageParallelAsync(Dictionary<string, string> urlPathList, int parallelNumber, bool isRewrite)
        {
            // Math.Max clamps zero or negative values to 1, so at least one download can run; for
            // example, a parallelNumber of 0 downloads the files one at a time. The semaphore is
            // disposed only after WhenAll has completed, because the await sits inside the using
            // block.
            using (var semaphore = new SemaphoreSlim(Math.Max(1, parallelNumber)))
            {
                // Select starts every lambda at once, and each then waits for a semaphore slot.
                // WhenAll returns the results in the dictionary's enumeration order, and an empty
                // dictionary gives an empty array.
                return await Task.WhenAll(urlPathList.Select(async pair =>
                {
                    await semaphore.WaitAsync().ConfigureAwait(false);
                    try
                    {
                        return await GetWebImageToStrageAsync(pair.Key, pair.Value, isRewrite).ConfigureAwait(false);
                    }
                    finally
                    {
                        // Releasing in finally frees the slot even if the download throws;
                        // otherwise the tasks still waiting would never get a slot.
                        semaphore.Release();
                    }
                })).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Web画像を1件取得し、保存パスに書き込む
        /// </summary>
        private async Task<WebDataAccessResult> GetWebImageToStrageAsync(string url, string path, bool isRewrite)
        {
            // A null or empty URL or path is rejected before any network access.
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(path))
            {
                return WebDataAccessResult.IllegalParameter;
            }
            // When not rewriting, an existing file counts as Success without any download; its
            // contents are not checked.
            if (!isRewrite && File.Exists(path))
            {
                return WebDataAccessResult.Success;
            }

            try
            {
                using (var response = await mClient.GetAsync(url).ConfigureAwait(false))
                {
                    // Any non-2xx status is logged with its numeric code, such as 404, and mapped
                    // to Fail.
                    if (!response.IsSuccessStatusCode)
                    {
                        AppLog.Instance.Error($"GetWebImage - {url} : {(int)response.StatusCode}");
                        return WebDataAccessResult.Fail;
                    }
                    var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    // The empty-body check comes before the content-type check, so a zero-length
                    // body reports ReciveNoData whatever its type.
                    if (data.Length == 0)
                    {
                        return WebDataAccessResult.ReciveNoData;
                    }
                    // If the Content-Type header or its media type is missing, the ?. chain yields
                    // null, which is not true, so the response is rejected. For example,
                    // "image/jpeg" passes and "text/html" gives ReceiveUnsopportImageFormat.
                    if (response.Content.Headers.ContentType?.MediaType?.StartsWith("image/") != true)
                    {
                        return WebDataAccessResult.ReceiveUnsopportImageFormat;
                    }
                    // WriteAllBytes creates or overwrites the file. A missing directory or an IO
                    // error throws here and ends in the general catch as UnknownError.
                    File.WriteAllBytes(path, data);
                    return WebDataAccessResult.Success;
                }
            }
            catch (TaskCanceledException)
            {
                // HttpClient はタイムアウトを取消として通知する
                return WebDataAccessResult.WebAccessTimeout;
            }
            catch (Exception e)
            {
                // Any other failure, such as an HttpRequestException, is logged with the URL and
                // reported as UnknownError rather than thrown.
                AppLog.Instance.Error(e, url);
                return WebDataAccessResult.UnknownError;
            }
        }
    }
}
