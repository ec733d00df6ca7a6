/*
 * Holds one photo's thumbnail data: its IDs, image paths, the loaded bitmap and the photo time, as
 * filled by PhotoMetaData.CreateThumbnail.
 */
using System;
using System.Windows.Media.Imaging;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Model
{
    public class ThumbnailItem
    {
        /// <summary>
        /// サムネイルID
        /// </summary>
        public string ThumbnailId { get; set; } = string.Empty;

        /// <summary>
        /// 写真ID
        /// </summary>
        public string PhotoId { get; set; } = string.Empty;

        /// <summary>
        /// サムネイル画像ファイルパス
        /// </summary>
        public string ThumbnailImagePath { get; set; } = string.Empty;

        /// <summary>
        /// オリジナル画像ファイルパス
        /// </summary>
        public string OriginalImagePath { get; set; } = string.Empty;

        /// <summary>
        /// This may be null when the thumbnail file was missing at creation.
        /// </summary>
        public BitmapImage ThumbnailImage { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThumbnailItem()
        {
        }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// ログ出力用
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The DateTime value is printed under the ExifDateTime label.
            return string.Format("PhotoId[{0}] ExifDateTime[{1}] ThumbImgPath[{2}]", PhotoId, DateTime, ThumbnailImagePath);
        }
    }
}
