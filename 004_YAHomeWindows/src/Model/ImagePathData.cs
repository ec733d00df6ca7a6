/*
 * Pairs an original photo path with its thumbnail path, both fixed at construction. It derives the
 * photo's file name from the original path and its device photo ID from the thumbnail path.
 */
using System.IO;

namespace YAHomeWindows.Model
{
    public class ImagePathData
    {
        public string OriginalFilePath { get; private set; }
        public string ThumbnailFilePath { get; private set; }

        public ImagePathData(string originalFilePath, string thumbnailFilePath)
        {
            OriginalFilePath = originalFilePath;
            ThumbnailFilePath = thumbnailFilePath;
        }

        /// <summary>
        /// 写真の名称を取得する。
        /// </summary>
        /// <returns></returns>
        public string GetOriginalFileName()
        {
            // A null or empty path yields an empty string without calling Path.
            if (string.IsNullOrEmpty(OriginalFilePath))
            {
                return string.Empty;
            }

            return Path.GetFileName(OriginalFilePath);
        }

        /// <summary>
        /// 写真のIDを取得する。
        /// </summary>
        /// <returns></returns>
        public string GetDevicePhotoId()
        {
            // The device photo ID is the thumbnail file name without its extension, so a thumbnail
            // at thumbs\abc.jpg gives "abc". A null or empty path gives an empty string.
            if (string.IsNullOrEmpty(ThumbnailFilePath))
            {
                return string.Empty;
            }

            return Path.GetFileNameWithoutExtension(ThumbnailFilePath);
        }

        /// <summary>
        /// ログ出力用。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"OriginalFilePath: {OriginalFilePath} ThumbnailFilePath: {ThumbnailFilePath} ";
        }
    }
}
