/*
 * Describes one photo: local file paths kept out of JSON, server and device IDs, pixel size, EXIF
 * orientation and shooting time. GetOriginalWidth and GetOriginalHeight report the size as it
 * appears after the orientation is applied. CreateThumbnail turns the record into a ThumbnailItem.
 * It loads the thumbnail bitmap only when that file exists and converts the EXIF time through
 * GetDateTime.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Model
{
    public class PhotoMetaData
    {
        [JsonIgnore]
        public string OriginalFilePath { get; set; } = string.Empty;

        [JsonIgnore]
        public string OriginalFileName { get; set; } = string.Empty;

        [JsonIgnore]
        public string ThumbnailFilePath { get; set; } = string.Empty;

        public string PhotoId { get; set; }

        public string DevicePhotoId { get; set; }

        /// <summary>
        /// 幅
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高さ
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 回転
        /// EXIFの「Orientation」
        /// </summary>
        public int Orientation { get; set; } = 1;

        /// <summary>
        /// EXIF有無
        /// </summary>
        public bool HasExif { get; set; }

        /// <summary>
        /// 撮影日時
        /// </summary>
        public string ExifDateTime { get; set; }

        public bool? Absolute { get; set; }

        public int? CustomRendered { get; set; }


        /// <summary>
        /// 縦横補正をした画像の写真サイズ（幅）を取得
        /// </summary>
        /// <returns></returns>
        public string GetOriginalWidth()
        {
            // EXIF orientations 5 to 8 include a quarter turn, so width and height swap. For
            // example, a 4000 by 3000 image with orientation 6 reports width "3000". The default
            // orientation 1 reports Width unchanged.
            if (Orientation == 8 || Orientation == 6 || Orientation == 5 || Orientation == 7)
            {
                return Height.ToString();
            }
            return Width.ToString();
        }

        /// <summary>
        /// 縦横補正をした画像の写真サイズ（高さ）を取得
        /// </summary>
        /// <returns></returns>
        public string GetOriginalHeight()
        {
            // Mirrors GetOriginalWidth: with orientation 6, the 4000 by 3000 image reports height
            // "4000".
            if (Orientation == 8 || Orientation == 6 || Orientation == 5 || Orientation == 7)
            {
                return Width.ToString();
            }
            return Height.ToString();
        }

        public ThumbnailItem CreateThumbnail()
        {
            System.Windows.Media.Imaging.BitmapImage bitmapImage = null;
            // When the thumbnail file is missing, ThumbnailImage is left null while the path is
            // still copied, so consumers must handle a null image.
            if (File.Exists(ThumbnailFilePath))
            {
                bitmapImage = BitmapImageUtil.Create(this.ThumbnailFilePath);
            }
            return new ThumbnailItem()
            {
                PhotoId = this.PhotoId,
                DateTime = GetDateTime(),
                ThumbnailImage = bitmapImage,
                ThumbnailImagePath = ThumbnailFilePath
            };
        }

        public DateTime GetDateTime()
        {
            // Converting the EXIF text is left entirely to DateTimeUtil.ToDateTime.
            return DateTimeUtil.ToDateTime(ExifDateTime);
        }

        /// <summary>
        /// ログ出力用。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"OriginalFilePath[{OriginalFilePath}] \r\n ThumbnailFilePath[{ThumbnailFilePath}]";
        }
    }
}
