/*
 * Reports total physical memory in bytes from WMI. It logs entry, exit and any error, and returns
 * 0 when the size cannot be read.
 */
using System;
using System.Management;
using YALog;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// メモリーユーティリティでーす
    /// </summary>
    public class MemoryUtil
    {
        #region パブリックメソッド

        /// <summary>
        /// 合計物理メモリのサイズを返す
        /// </summary>
        /// <returns></returns>
        public static ulong GetTotalPhysicalMemory()
        {
            AppLog.Instance.Start();

            ManagementClass mc = null;
            try
            {
                ulong totalPhysicalMemory = 0;
                mc = new ManagementClass("Win32_OperatingSystem");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    // TotalVisibleMemorySize is in kilobytes, so 8,388,608 KB becomes
                    // 8,589,934,592 bytes.
                    totalPhysicalMemory = ulong.Parse(mo["TotalVisibleMemorySize"].ToString()) * 1024;
                    mo.Dispose();
                    break;
                }

                // The finally block still disposes the class and logs the end before this value
                // reaches the caller; an empty instance list returns 0 here.
                return totalPhysicalMemory;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "合計物理メモリ取得に失敗しました。");
            }
            finally
            {
                if (mc != null)
                {
                    mc.Dispose();
                    mc = null;
                }

                AppLog.Instance.End();
            }
            // Reached only after an exception has been logged.
            return 0;
        }
        #endregion

    }
}
