/*
 * Loads an image into a WPF BitmapImage from a file path or URI, optionally decoded at a given
 * height and rotated to match the file's EXIF orientation. Create does the whole load between
 * BeginInit and EndInit and turns any failure into a logged null. GetRotation opens the file
 * separately through System.Drawing only to read the orientation tag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using YAHomeWindows.Common;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// BitmapImageユーティリティ
    /// </summary>
    public class BitmapImageUtil
    {
        /// <summary>
        /// 画像を読み込む。ファイルは読み込み後に解放される（OnLoad）。
        /// 読み込めない場合はnullを返す。
        /// </summary>
        /// <param name="pathOrUrl">ファイルパス、http URL、pack URI</param>
        /// <param name="height">デコード時の高さ（0は元のサイズ）</param>
        /// <param name="orientationCheck">EXIFの向きに合わせて回転するか</param>
        /// <returns>画像</returns>
        public static BitmapImage Create(string pathOrUrl, int height = 0, bool orientationCheck = false)
        {
            try
            {
                // RelativeOrAbsolute accepts plain file paths, http URLs and pack URIs; a
                // malformed string throws here and is caught below.
                var uri = new Uri(pathOrUrl, UriKind.RelativeOrAbsolute);
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad reads the whole image during EndInit, so the file is not held open
                // afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = uri;
                // A height of 0 or less leaves DecodePixelHeight unset, so the image decodes at
                // its original size; with only the height set, the width scales to keep the aspect
                // ratio.
                if (0 < height)
                {
                    bitmap.DecodePixelHeight = height;
                }
                // The orientation is read only for absolute local file URIs, so relative paths and
                // http URLs are never rotated.
                if (orientationCheck && uri.IsAbsoluteUri && uri.IsFile)
                {
                    bitmap.Rotation = GetRotation(uri.LocalPath);
                }
                bitmap.EndInit();
                return bitmap;
            }
            catch (Exception ex)
            {
                // The failure is logged with the input string and null is returned, so callers
                // must handle a null image.
                YALog.AppLog.Instance.Error(ex, "pathOrUrl:" + pathOrUrl);
                return null;
            }
        }

        /// <summary>
        /// EXIFの向き(Orientation)から回転角を取得する。反転(2,4,5,7)は回転のみ合わせる（ExifUtilと同じ）。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>回転角</returns>
        private static Rotation GetRotation(string filePath)
        {
            // FileShare.ReadWrite allows the file to be opened even while another process holds it
            // open for writing.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var image = System.Drawing.Image.FromStream(fileStream, false, false))
            {
                // An image without the orientation tag is shown unrotated.
                if (!image.PropertyIdList.Contains(Const.ExifOrientationOffset))
                {
                    return Rotation.Rotate0;
                }
                // The first two bytes of the tag value are read as the orientation. Each mirrored
                // form gets the same rotation as its unmirrored counterpart, and the mirroring
                // itself is ignored. Any value not listed falls through to Rotate0.
                switch (BitConverter.ToUInt16(image.GetPropertyItem(Const.ExifOrientationOffset).Value, 0))
                {
                    case ExifOrientation.TYPE_180:
                        return Rotation.Rotate180;
                    case ExifOrientation.TYPE_270:
                    case ExifOrientation.TYPE_270_HMIRROR:
                        return Rotation.Rotate90;
                    case ExifOrientation.TYPE_090:
                    case ExifOrientation.TYPE_090_HMIRROR:
                        return Rotation.Rotate270;
                }
                return Rotation.Rotate0;
            }
        }
    }
}
