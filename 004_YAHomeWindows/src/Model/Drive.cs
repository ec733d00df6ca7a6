using System.IO;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// Drive letter, drive type, and total and free space as unsigned sizes.
    /// </summary>
    public class Drive
    {
        /// <summary>
        /// ドライブレター
        /// </summary>
        public string Letter { get; set; }
        /// <summary>
        /// デバイス種類
        /// </summary>
        public DriveType Type { get; set; }
        /// <summary>
        /// 合計容量
        /// </summary>
        public ulong Total { get; set; }
        /// <summary>
        /// 空き容量
        /// </summary>
        public ulong Free { get; set; }
    }
}
