/*
 * Reads an image file's pixel width and height, and returns a zero size when the file cannot be
 * opened or decoded.
 */
using System.Drawing;
using System.IO;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// 画像ユーティリティ
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// 画像サイズを取得
        /// </summary>
        /// <param name="imgPath">画像のパス</param>
        /// <returns>画像サイズ</returns>
        public static Size GetSize(string imgPath)
        {
            int width = 0;
            int height = 0;
            try
            {
                // ReadWrite sharing lets the file be opened even while another process has it open
                // for writing.
                using (FileStream fileStream = new FileStream(imgPath,
                    FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // Passing false for embedded colour management and for image-data validation
                    // avoids checking the whole image just to read its dimensions.
                    using (var image = System.Drawing.Image.FromStream(
                                fileStream, false, false))
                    {
                        width = image.Width;
                        height = image.Height;
                    }
                }
            }
            catch { }
            return new Size(width, height);
        }
    }
}
