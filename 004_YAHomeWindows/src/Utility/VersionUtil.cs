using System;

namespace YAHomeWindows.Utility
{
    public class VersionUtil
    {
        /// <summary>
        /// バージョンの大小チェック
        /// </summary>
        /// <param name="ver1">比較対象１</param>
        /// <param name="ver2">比較対象２</param>
        /// <returns>true：比較対象２がバージョンが上、false：比較対象１がバージョンが上</returns>
        /// <example> true：比較対象２がバージョンが上
        /// 例) 
        ///　比較例   戻り値
        ///　7.1.1対1.1.1  →false 
        ///　1.2.9対1.1.1  →false 
        ///　1.3.1対1.2.1  →false 
        ///　1.1.3対1.2.1  →true 
        ///　1.2.3対1.2.13 →true 
        /// </example>
        public static bool Compare(string ver1, string ver2)
        {
            // null比較チェック
            if (string.IsNullOrEmpty(ver1) || string.IsNullOrEmpty(ver2))
            {
                // Null or empty input throws rather than returning false.
                throw new Exception("null...");
            }

            // フォーマットチェック
            string[] ary_ver1 = ver1.Split('.');
            string[] ary_ver2 = ver2.Split('.');
            if (ary_ver1.Length != 3 || ary_ver2.Length != 3)
            {
                throw new Exception("format err...");
            }

            // A non-numeric part makes Version throw FormatException.
            Version v1 = new Version(ver1);
            Version v2 = new Version(ver2);

            int cv = v2.CompareTo(v1);
            // True only when ver2 is strictly newer, and equal versions give false. Example: 1.2.3
            // against 1.2.13 compares 13 with 3 as numbers, so the result is true.
            return (0 < cv);
        }
    }
}
