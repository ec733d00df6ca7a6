/*
 * Opens a URL through the shell's default handler, logging the attempt and, on failure, logging
 * the error instead of throwing.
 */
using System;
using System.Diagnostics;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// プロセスユーティリティ
    /// </summary>
    public class ProcessUtil
    {
        /// <summary>
        /// 既定のブラウザでURLを開く
        /// </summary>
        /// <param name="url">URL</param>
        public static void Navigate(string url)
        {
            try
            {
                YALog.AppLog.Instance.Trace("url:" + url);
                // UseShellExecute = true hands the URL to the shell instead of trying to start it
                // as an executable.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no indication that the browser did not
                // open.
                YALog.AppLog.Instance.Error(ex, "url:" + url);
            }
        }
    }
}
