/*
 * Replaces a file with another through File.Replace and reports success as a bool instead of
 * throwing.
 */
using System;
using System.IO;
using YALog;

namespace YAHomeWindows.Utility
{
    public class FileUtil
    {
        public static bool Replace(string srcFilePath, string destFilePath, string bakFilePath)
        {
            var isSuccess = false;

            try
            {
                // ignoreMetadataErrors is false, so a failure to merge attributes aborts the
                // replace.
                File.Replace(srcFilePath, destFilePath, bakFilePath, false);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                var method = $"src:{srcFilePath} dest:{destFilePath} bak:{bakFilePath}";
                AppLog.Instance.Error(ex, method);
            }
            finally
            {
                if (isSuccess)
                {
                    // The backup is deleted only after success; on failure it stays and the log
                    // gets all three paths.
                    File.Delete(bakFilePath);
                }
            }

            return isSuccess;
        }
    }
}
