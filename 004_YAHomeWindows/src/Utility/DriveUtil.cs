/*
 * Reports disk space: whether the drive holding the work folder has at least a given number of
 * free megabytes, and a list of the ready drives with their total and free sizes.
 */
using System.Collections.Generic;
using System.IO;
using YAHomeWindows.Model;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// ドライブユーティリティ
    /// </summary>
    public class DriveUtil
    {
        /// <summary>1MBのバイト数</summary>
        private const long MEGA_BYTE = 1024 * 1024;

        #region パブリックメソッド

        /// <summary>
        /// 作業フォルダのあるドライブの空き容量が閾値(MB)以上あるか確認する
        /// </summary>
        /// <param name="threshold">空き容量の閾値(MB)</param>
        /// <returns>閾値以上ならtrue</returns>
        public static bool CheckHDDCapacity(int threshold)
        {
            // The drive is the root of the work folder path; for example, a work folder anywhere
            // under C:\ checks C:\.
            var drive = new DriveInfo(Path.GetPathRoot(PathUtil.GetWorkFolderPath()));
            // Integer division truncates, so 1.9 MB free counts as 1 MB. AvailableFreeSpace
            // reflects the current user's quota.
            var freeSize = drive.AvailableFreeSpace / MEGA_BYTE;
            YALog.AppLog.Instance.Trace($"HDD空き容量:{freeSize}MB 閾値:{threshold}MB ({drive.Name})");

            // Free space equal to the threshold passes, and a threshold of 0 or less always
            // passes.
            return threshold <= freeSize;
        }

        /// <summary>
        /// 使用可能なドライブの一覧を取得する
        /// </summary>
        /// <returns>ドライブ一覧</returns>
        public static List<Drive> GetDrives()
        {
            var drives = new List<Drive>();
            foreach (var info in DriveInfo.GetDrives())
            {
                // 準備できていないドライブ（空の光学ドライブ等）は容量を取得できない
                if (!info.IsReady)
                {
                    continue;
                }
                // Letter holds the root name, such as "C:\", and the long sizes are cast to ulong.
                drives.Add(new Drive()
                {
                    Letter = info.Name,
                    Type = info.DriveType,
                    Total = (ulong)info.TotalSize,
                    Free = (ulong)info.AvailableFreeSpace,
                });
            }
            return drives;
        }

        #endregion
    }
}
