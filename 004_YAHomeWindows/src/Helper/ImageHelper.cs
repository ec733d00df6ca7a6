/*
 * Builds photo metadata records from image files and offers small image utilities.
 * CreatePhotoMetaDataList runs CreatePhotoMetaData in parallel over pairs of original and
 * thumbnail paths. For each file, CreatePhotoMetaData reads the size and Exif fields through
 * ImageLibWrapper, fills gaps with fallback values, and builds the photo ID from the settings'
 * application ID and ThumbnailHelper's device photo ID. LogDataCreater.SetPhotoInfoList is called
 * before the loop, and each successful build adds camera info through AddPhotoInfoList.
 * GetThumbnailSize, CkeckFileExtension and LoadImage are independent helpers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Model;
using YALog;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// 画像関連のヘルパ
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Exif の DateTime Origianl のフォーマット
        /// </summary>
        public const string DATE_TIME_ORIGINAL_FORMAT = "yyyy:MM:dd HH:mm:ss";

        /// <summary>
        /// 画像のメタ情報リストを返す
        /// </summary>
        /// <param name="imagePathDataList"></param>
        /// <returns></returns>
        public static List<PhotoMetaData> CreatePhotoMetaDataList(List<ImagePathData> imagePathDataList)
        {
            // Parallel workers add to this bag at the same time, and ToList returns items in no
            // guaranteed relation to the input order.
            var photoMetaDataList = new ConcurrentBag<PhotoMetaData>();

            LogDataCreater.SetPhotoInfoList();

            Parallel.ForEach(imagePathDataList, imagePathData =>
            {
                // Entries missing either path are skipped without logging, and a null result from
                // CreatePhotoMetaData is dropped as well, so the returned list can be shorter than
                // the input.
                if (!string.IsNullOrEmpty(imagePathData.OriginalFilePath) && !string.IsNullOrEmpty(imagePathData.ThumbnailFilePath))
                {
                    var metaData = CreatePhotoMetaData(imagePathData.OriginalFilePath, imagePathData.ThumbnailFilePath);
                    if (metaData != null)
                    {
                        photoMetaDataList.Add(metaData);
                    }
                }
            });

            return photoMetaDataList.ToList();
        }

        /// <summary>
        /// 写真メタデータを取得する
        /// </summary>
        /// <param name="originalFilePath">オリジナル・ファイル・パス</param>
        /// <param name="thumbnailFilePath">サムネイル・ファイル・パス</param>
        public static PhotoMetaData CreatePhotoMetaData(string originalFilePath, string thumbnailFilePath, bool? absolute = null)
        {
            var dateTimeOriginal = "";

            var width = 0;
            var height = 0;
            var orientation = 0;
            var customRendered = PhotoCustomRendered.UNSET;
            var cameraMaker = "";
            var cameraModel = "";

            #region 写真情報の取得

            var info = default(ImageLibWrapper.AIP_ImageInfo);
            // Only a zero result counts as success; any other value is logged and the method
            // returns null before the fallbacks below run.
            var funcResult = ImageLibWrapper.SDKC_BPWrapper.AIPBP_GetImageInfo(originalFilePath, ref info);
            if (funcResult == 0)
            {
                width = (int)info.width;
                height = (int)info.height;
                // Without Exif, the date, orientation and camera fields keep their defaults, so
                // the date later falls back to the creation time and the orientation becomes 1.
                if (info.hasExif)
                {
                    if (string.IsNullOrEmpty(info.exif.dateTimeOriginal.value))
                    {
                        AppLog.Instance.Trace("●●●●imgPath:" + originalFilePath + " dateTimeOriginal not found...");
                    }
                    else
                    {
                        dateTimeOriginal = info.exif.dateTimeOriginal.value ?? "";
                    }
                    orientation = (int)info.exif.orientation.value;
                    // The extension is lowercased, so ".PNG" and ".Gif" also take the NONE branch.
                    var ext = Path.GetExtension(originalFilePath).ToLower();
                    if (ext == ".png" || ext == ".gif")
                    {
                        //png,gifはカスタムレンダー無しとする
                        customRendered = PhotoCustomRendered.NONE;
                    }
                    else
                    {
                        customRendered = (PhotoCustomRendered)info.exif.customRendered.value;
                    }
                    cameraMaker = info.exif.make.value;
                    cameraModel = info.exif.model.value;
                }
                else
                {
                    AppLog.Instance.Trace("●●●●imgPath:" + originalFilePath + " info.hasExif:false...");
                }
            }
            else
            {
                AppLog.Instance.Trace($"●●●●imgPath:{originalFilePath} funcResult:{funcResult}");
                return null;
            }

            #endregion

            // HasExif means a DateTimeOriginal value was found, not that the file has Exif, so an
            // image with Exif but no original date gets false.
            var hasExif = false;
            if (string.IsNullOrEmpty(dateTimeOriginal))
            {
                // The creation time is formatted with the Exif pattern, so ExifDateTime always has
                // the "yyyy:MM:dd HH:mm:ss" shape whichever source it came from.
                var creationTime = File.GetCreationTime(originalFilePath);
                dateTimeOriginal = creationTime.ToString(DATE_TIME_ORIGINAL_FORMAT);
                AppLog.Instance.Trace("    ●●●●dateTimeOriginal -> CreationTime:" + dateTimeOriginal);
            }
            else
            {
                hasExif = true;
            }

            // Exif orientation 1 is the normal, unrotated value, so a missing or zero tag is
            // treated as upright.
            if (orientation == 0)
            {
                AppLog.Instance.Trace("◆◆◆◆ invalid param -> orientation:0 ◆◆◆◆");
                orientation = 1;
            }

            // Size is checked only after the date and orientation fallbacks; a zero width or
            // height makes the whole photo drop out of CreatePhotoMetaDataList.
            if (width == 0 || height == 0)
            {
                AppLog.Instance.Error("●●●●imgPath:" + originalFilePath + " width or height -> 0");
                return null;
            }

            var applicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;

            var devicePhotoId = ThumbnailHelper.GetDevicePhotoId(originalFilePath);

            // ログ用に写真のカメラ情報を追加する
            LogDataCreater.AddPhotoInfoList(cameraMaker, cameraModel, orientation);

            // PhotoId joins the two IDs with an underscore, so application ID "A" and device photo
            // ID "B" give "A_B".
            return new PhotoMetaData()
            {
                OriginalFilePath = originalFilePath,
                OriginalFileName = Path.GetFileName(originalFilePath),
                ThumbnailFilePath = thumbnailFilePath,
                PhotoId = applicationId + "_" + devicePhotoId,
                DevicePhotoId = devicePhotoId,
                Width = width,
                Height = height,
                HasExif = hasExif,
                ExifDateTime = dateTimeOriginal,
                Orientation = orientation,
                Absolute = absolute,
                CustomRendered = (int)customRendered,
            };
        }

        /// <summary>
        /// サムネイルのサイズを計算する
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public static Size GetThumbnailSize(int w, int h)
        {
            // Both limits start at 960, and only the longer side is then widened, so the shorter
            // side of the result is always 960.
            var THUMBNAIL_SIZE_MAX_HEIGHT = 960;
            var THUMBNAIL_SIZE_MAX_WIDTH = 960;
            double magni;

            if (h < w)
            {
                // 縦が短い場合
                magni = (double)w / h;
                // For a landscape image of 4000x3000, magni is about 1.333, so the width becomes
                // floor(960 * 1.333) = 1280 and the result is 1280x960.
                THUMBNAIL_SIZE_MAX_WIDTH = (int)Math.Floor(THUMBNAIL_SIZE_MAX_HEIGHT * magni);
            }
            else
            {
                // 横が短い場合
                magni = (double)h / w;
                // A square image takes this branch with magni 1 and gives 960x960, while a
                // 3000x4000 portrait image gives 960x1280.
                THUMBNAIL_SIZE_MAX_HEIGHT = (int)Math.Floor(THUMBNAIL_SIZE_MAX_WIDTH * magni);
            }
            
            return new Size(THUMBNAIL_SIZE_MAX_WIDTH, THUMBNAIL_SIZE_MAX_HEIGHT);
        }
        /// <summary>
        /// 渡されてきた filePath が対応している拡張子か判定する
        /// </summary>
        /// <param name="filePath">判定したい完全パス</param>
        /// <returns>対象の拡張子であれば True</returns>
        public static bool CkeckFileExtension(string filePath)
        {
            // The comparison with Equals is exact, so entries in Const.ImageFileExtensions must be
            // lowercase and include the leading dot to match.
            var fileExt = Path.GetExtension(filePath).ToLower();
            foreach(string imageTypeExt in Const.ImageFileExtensions)
            {
                if (fileExt.Equals(imageTypeExt)) return true;
            }
            return false;
        }
        /// <summary>
        /// 引数に渡された画像パスから画像を読み込む
        /// </summary>
        /// <param name="image">読み込み先の画像</param>
        /// <param name="imagePath">対象のファイルパス</param>
        /// <returns>【成功】true 【失敗】false</returns>
        public static bool LoadImage(ref Image image, string imagePath)
        {
            var result = false;
            try
            {
                // If the file does not exist, the method returns false and image keeps whatever
                // value the caller passed in.
                if (File.Exists(imagePath))
                {
                    // ストリームからイメージを作成(イメージが使う間ストリームは開いたままにする)
                    image = Image.FromStream(new MemoryStream(File.ReadAllBytes(imagePath)), false, false);
                    result = true;
                }
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e, "");
                // On any exception, the caller gets false and a null image, and the error is
                // logged.
                image = null;
            }
            return result;
        }
    }
}
