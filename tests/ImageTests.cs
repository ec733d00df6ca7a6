/*
 * Builds small JPEG, TIFF and BMP files in a per-instance temp folder and checks the photo
 * metadata and thumbnails that ImageHelper and ImageProcessor produce from them. The Jpeg helper
 * draws a picture whose left half is red and right half is blue. When an orientation is given, it
 * splices an APP1 segment from ExifSegment in after the first two bytes. This lets the tests check
 * rotation by sampling pixel colours. The constructor runs the app's startup preparation before
 * each test, and Dispose removes every thumbnail the tests recorded plus the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ImageLibWrapper;
using Xunit;
using YAHomeWindows.Accessor;
using YAHomeWindows.Helper;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// 写真のメタ情報とサムネイル作成（ImageHelper / ImageProcessor と ffaipbp の代替）
    /// </summary>
    [Collection("App")]
    public class ImageTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance gives each test its own folder, so files from one test
        /// never collide with another's.
        /// </summary>
        private readonly string mFolder = Path.Combine(Path.GetTempPath(), "imagetests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Thumbnails are written by the code under test to its own paths, so each test records
        /// them here for Dispose to delete.
        /// </summary>
        private readonly List<string> mThumbnails = new List<string>();

        /// <summary>
        /// xUnit builds a fresh instance for every test, so this preparation and the folder
        /// creation repeat before each one.
        /// </summary>
        public ImageTests()
        {
            // 起動処理と同じ準備（設定、サムネイルフォルダ、ユーザー設定）と、写真取り込み前のログ用リスト
            ApplicationSettingsAccessor.Instance.Load();
            DirectoryUtil.CreateThumbnailsFolder();
            UserSettingsAccessor.Instance.Load();
            LogDataCreater.SetPhotoInfoList();
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            // Each recorded thumbnail is deleted one by one, then the temp folder is deleted
            // recursively with everything the test wrote into it.
            mThumbnails.ForEach(File.Delete);
            Directory.Delete(mFolder, true);
        }

        [Fact]
        public void PhotoMetaData_FromImageInfo()
        {
            // Orientation 6 and a date make Jpeg attach the Exif segment, so every field in the
            // tuple below should come from Exif rather than from defaults.
            var jpeg = Jpeg("exif.jpg", 1600, 1200, 6, "2021:02:03 04:05:06");
            var meta = ImageHelper.CreatePhotoMetaData(jpeg, "thumbnail.jpg");
            Assert.Equal((1600, 1200, 6, true, "2021:02:03 04:05:06"), (meta.Width, meta.Height, meta.Orientation, meta.HasExif, meta.ExifDateTime));
            // The device photo id must match what ThumbnailHelper derives from the same path, and
            // the photo id is the application id, an underscore, then that device id.
            Assert.Equal(ThumbnailHelper.GetDevicePhotoId(jpeg), meta.DevicePhotoId);
            Assert.Equal(UserSettingsAccessor.Instance.Settings.ApplicationId + "_" + meta.DevicePhotoId, meta.PhotoId);

            // Exif の無い TIFF と BMP: 撮影日時はファイル作成日時、向きは 1
            foreach (var format in new[] { ImageFormat.Tiff, ImageFormat.Bmp })
            {
                // The extension comes from the format name in lower case, giving plain.tiff and
                // plain.bmp.
                var path = Path.Combine(mFolder, "plain." + format.ToString().ToLower());
                using (var bmp = new Bitmap(800, 600)) bmp.Save(path, format);
                var plain = ImageHelper.CreatePhotoMetaData(path, "thumbnail.jpg");
                // Without Exif, the width and height still come from the image, the orientation
                // falls back to 1 and HasExif is false.
                Assert.Equal((800, 600, 1, false), (plain.Width, plain.Height, plain.Orientation, plain.HasExif));
                // The expected date is the file's creation time, formatted with the same
                // DATE_TIME_ORIGINAL_FORMAT the helper uses, so the strings compare exactly.
                Assert.Equal(File.GetCreationTime(path).ToString(ImageHelper.DATE_TIME_ORIGINAL_FORMAT), plain.ExifDateTime);
            }
        }

        [Fact]
        public async Task FolderSelectPage_MakesUprightThumbnails_SkipsUnreadable()
        {
            // Three readable JPEGs with increasing dates, and only the last is turned (orientation
            // 6), so the upright and rotated paths are both covered.
            var first = Jpeg("a.jpg", 1600, 1200, 1, "2020:01:01 10:00:00");
            var middle = Jpeg("b.jpg", 1600, 1200, 1, "2020:01:02 10:00:00");
            var turned = Jpeg("c.jpg", 1600, 1200, 6, "2020:01:03 10:00:00");
            // GDI+ は読めるが画像ライブラリは扱わない形式（PNG）を .bmp で置く
            using (var bmp = new Bitmap(1600, 1200)) bmp.Save(Path.Combine(mFolder, "d.bmp"), ImageFormat.Png);
            // The flag is cleared before processing so that the wait loop below sees it become
            // true only from this run's background work.
            TempAlbumInfoAccessor.Instance.IsThumbnailCreated = false;

            var files = DirectoryUtil.GetImageFiles(mFolder, SearchOption.AllDirectories);
            var metaList = await new ImageProcessor().CreateThumbnailImageAsyncForFolderSelectPage(files);
            mThumbnails.AddRange(metaList.Select(m => m.ThumbnailFilePath));
            // Results are sorted before comparing so the check does not depend on the order the
            // processor returns them; d.bmp must be absent because it could not be handled.
            Assert.Equal(new[] { first, middle, turned }, metaList.Select(m => m.OriginalFilePath).OrderBy(p => p));

            // 先頭と末尾以外は裏で作られる
            for (var i = 0; i < 100 && !TempAlbumInfoAccessor.Instance.IsThumbnailCreated; i++) await Task.Delay(100);
            var size = ImageHelper.GetThumbnailSize(1600, 1200);
            foreach (var meta in metaList)
            {
                var isTurned = meta.OriginalFilePath == turned;
                using (var thumbnail = new Bitmap(meta.ThumbnailFilePath))
                {
                    // For the turned photo the thumbnail's width and height are swapped relative
                    // to the upright size computed for 1600x1200.
                    Assert.Equal(isTurned ? new Size(size.Height, size.Width) : size, thumbnail.Size);
                    // 元は左半分が赤: 右に 90 度回すと上半分が赤になる
                    Assert.True(thumbnail.GetPixel(10, 10).R > 200);
                    // The top-right sample is red only when the thumbnail was rotated; for upright
                    // thumbnails that corner lies in the blue right half.
                    Assert.Equal(isTurned, thumbnail.GetPixel(thumbnail.Width - 10, 10).R > 200);
                }
                var info = new AIP_ImageInfo();
                // The library call must return 0 for the thumbnail, and its Exif must then say
                // orientation 1, because the pixels are already upright, while keeping the
                // original's capture date.
                Assert.Equal(0, SDKC_BPWrapper.AIPBP_GetImageInfo(meta.ThumbnailFilePath, ref info));
                Assert.Equal((true, 1u, meta.ExifDateTime), (info.exif.orientation.isValid, info.exif.orientation.value, info.exif.dateTimeOriginal.value));
            }
        }

        [Fact]
        public async Task AddPhoto_LeavesOutMissingAndUnsupported_MakesThumbnail()
        {
            // Orientation 0 means no Exif is added; the portrait size 1200x1600 checks that the
            // thumbnail size is computed from these dimensions.
            var photo = Jpeg("photo.jpg", 1200, 1600);
            var unsupported = Path.Combine(mFolder, "text.jpg");
            // A .jpg name with text content and a path that is never created are the two inputs
            // for which metadata creation must return null.
            File.WriteAllText(unsupported, "not an image");
            var missing = Path.Combine(mFolder, "missing.jpg");

            // AddPhotoController.Start と同じく、メタ情報の作れないファイルは対象にしない
            var targets = new[] { photo, unsupported, missing }
                .Where(f => ImageHelper.CreatePhotoMetaData(f, ThumbnailHelper.GetThumbnailImagePath(f), null) != null).ToArray();
            Assert.Equal(new[] { photo }, targets);

            var metaList = await new ImageProcessor().CreateThumbnailImageAsync(targets);
            mThumbnails.AddRange(metaList.Select(m => m.ThumbnailFilePath));
            Assert.Equal(photo, metaList.Single().OriginalFilePath);
            using (var thumbnail = new Bitmap(metaList[0].ThumbnailFilePath))
            {
                // The thumbnail size must equal GetThumbnailSize for the original 1200x1600, with
                // no swap since there is no orientation.
                Assert.Equal(ImageHelper.GetThumbnailSize(1200, 1600), thumbnail.Size);
            }
        }

        [Fact]
        public void PrintableJpeg_CmykRefusedAlsoWithAnUpperCaseExtension()
        {
            // SOI と、成分数 4 (CMYK) の SOF0 だけの JPEG（カメラの付ける .JPG）
            var path = Path.Combine(mFolder, "CMYK.JPG");
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0x00, 0x11, 8, 0, 16, 0, 16, 4 });
            // The upper-case .JPG name is part of the case, so the refusal cannot depend on the
            // extension being written in lower case.
            Assert.False(DirectoryUtil.IsPrintableJpeg(path));
        }

        /// <summary>
        /// 左半分が赤、右半分が青の JPEG。向きを渡すと Exif（向きと撮影日時）を付ける
        /// </summary>
        private string Jpeg(string name, int width, int height, ushort orientation = 0, string dateTimeOriginal = null)
        {
            var path = Path.Combine(mFolder, name);
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.Blue);
                g.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                // The picture is first encoded to memory so the Exif segment can be spliced into
                // the bytes before anything is written to disk.
                bmp.Save(stream, ImageFormat.Jpeg);
                var jpeg = stream.ToArray();
                // With orientation 0 no segment is added, so the file is exactly what GDI+
                // encoded.
                var app1 = orientation == 0 ? new byte[0] : ExifSegment(orientation, dateTimeOriginal);
                // The APP1 segment goes right after the first two bytes (the SOI marker) and
                // before the rest of the encoder's output.
                File.WriteAllBytes(path, jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray());
            }
            return path;
        }

        /// <summary>
        /// APP1 Exif: IFD0 に Orientation と Exif IFD、Exif IFD に DateTimeOriginal（リトルエンディアン）
        /// </summary>
        private static byte[] ExifSegment(ushort orientation, string dateTimeOriginal)
        {
            // Offsets written below count from the byte-order mark "II", not from the start of the
            // six-byte "Exif\0\0" header.
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // After the byte order and the value 42, the 8 is IFD0's offset: IFD0 starts
            // immediately after this eight-byte TIFF header.
            w.Write(Encoding.ASCII.GetBytes("Exif\0\0II")); w.Write((ushort)42); w.Write(8u);
            // IFD0 holds two 12-byte entries.
            w.Write((ushort)2);
            // Type 3 (SHORT) with count 1 stores the orientation directly in the four-byte value
            // field.
            w.Write((ushort)0x0112); w.Write((ushort)3); w.Write(1u); w.Write((uint)orientation);
            // The 38 is where the Exif IFD starts: header 8 + entry count 2 + two entries 24 +
            // next-IFD link 4.
            w.Write((ushort)0x8769); w.Write((ushort)4); w.Write(1u); w.Write(38u);
            // A next-IFD offset of 0 ends the IFD0 chain.
            w.Write(0u);
            w.Write((ushort)1);
            // Type 2 (ASCII) with count 20 fits a 19-character date like "2021:02:03 04:05:06"
            // plus its NUL. Because 20 is over four bytes, the value sits at offset 56: 38 + 2 +
            // one 12-byte entry + 4.
            w.Write((ushort)0x9003); w.Write((ushort)2); w.Write(20u); w.Write(56u);
            w.Write(0u);
            w.Write(Encoding.ASCII.GetBytes(dateTimeOriginal + "\0"));
            // The JPEG segment length counts its own two length bytes but not the FF E1 marker,
            // hence the +2.
            var length = stream.Length + 2;
            // The length is written high byte first, as JPEG segment lengths are big-endian,
            // unlike the little-endian TIFF data inside.
            return new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }.Concat(stream.ToArray()).ToArray();
        }
    }
}
