/*
 * Checks connectivity by requesting the version-information web API and treating a success status
 * code as online. It blocks the caller until the request ends and returns false on any failure.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using YALog;
using YAHomeWindows.Helper;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// システム確認ユーティリティ
    /// </summary>
    public static class SystemCheckUtil
    {
        /// <summary>
        /// ネットワーク接続状況を返却します。
        /// </summary>
        /// <returns>ネットワーク接続状況</returns>
        public static bool GetIsNetworkAvailable()
        {
            bool result = false;
            try
            {
                AppLog.Instance.Start("接続確認：開始");

                // Running the request on the thread pool and waiting there means the await does
                // not need the caller's synchronization context, so a UI thread does not deadlock
                // on itself.
                Task.Run(async () =>
                {
                    using (var client = new HttpClient())
                    {
                        var url = WebApiUrlBuilder.GetRequestUrl(GetWebApiType.VersionInformation, 0);
                        var response = await client.GetAsync(url);

                        // A non-success status such as 404 or 500 leaves result false without an
                        // exception; network errors are rethrown by GetResult and logged below.
                        if (response.IsSuccessStatusCode)
                        {
                            result = true;
                        }
                    }
                }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "●回線不備またはサーバー側に問題がある可能性があります。");
            }
            finally
            {
                AppLog.Instance.End("接続確認：終了");
            }

            return result;
        }
    }
}
