/*
 * Checks the album data accessor and the date helpers the way their callers use them. The album
 * test saves an album info file in a fresh GUID-named folder, then loads it, copies it and lists
 * the album files. It also checks that a missing album can be neither loaded nor copied, and a
 * finally block deletes both folders even when an assertion fails. The date tests trace EXIF and
 * notice date strings, day start and end bounds, and the conversion of server UTC expiry times to
 * local strings and back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// AlbumDataAccessor と DateTimeUtil を呼び出し元と同じ使い方で確かめる
    /// </summary>
    [Collection("App")]
    public class UtilityTests
    {
        [Fact]
        public void AlbumDataAccessor_LoadsAndCopiesAlbumFolder()
        {
            var albumId = "A" + Guid.NewGuid().ToString("N");
            var newAlbumId = "B" + Guid.NewGuid().ToString("N");
            try
            {
                // 作成完了時と同じく Albums\{id}\AlbumInfo.xml に保存する
                var album = new AlbumInfo("app-1", albumId)
                {
                    SaveId = "save-1",
                    Title = "旅行",
                    SelectedFolderPathList = new List<string> { @"C:\Photos" },
                    PhotoMetaDataList = new List<PhotoMetaData> { new PhotoMetaData { PhotoId = "p1", ExifDateTime = "2021:03:04 12:00:00" } },
                };
                // CreateAlbumFolder returns the new folder path, and GetAlbumFilePath gives the
                // info file inside that folder.
                Assert.True(XmlUtil.Save(PathUtil.GetAlbumFilePath(DirectoryUtil.CreateAlbumFolder(albumId)), album));

                var loaded = AlbumDataAccessor.Instance.LoadAlbum(albumId);
                Assert.Equal("save-1", loaded.SaveId);
                Assert.Equal("p1", loaded.PhotoMetaDataList[0].PhotoId);

                // CopyAlbum writes an info file under the new id with the given save id;
                // ApplicationId, title, folders and photo metadata carry over, as the checks below
                // show.
                Assert.True(AlbumDataAccessor.Instance.CopyAlbum(albumId, newAlbumId, "save-2"));
                var copy = AlbumDataAccessor.Instance.LoadAlbum(newAlbumId);
                Assert.Equal(newAlbumId, copy.AlbumId);
                Assert.Equal("save-2", copy.SaveId);
                Assert.Equal("app-1", copy.ApplicationId);
                Assert.Equal("旅行", copy.Title);
                Assert.Equal(@"C:\Photos", copy.SelectedFolderPathList[0]);
                // The colon-separated EXIF text saved earlier is read back as a DateTime through
                // GetDateTime.
                Assert.Equal(new DateTime(2021, 3, 4, 12, 0, 0), copy.PhotoMetaDataList[0].GetDateTime());
                // コピー元は変わらない
                Assert.Equal("save-1", AlbumDataAccessor.Instance.LoadAlbum(albumId).SaveId);

                var paths = AlbumDataAccessor.Instance.GetAlbumInfoFilePathList();
                Assert.Contains(PathUtil.GetAlbumFilePath(PathUtil.GetAlbumFolderPath(albumId)), paths);
                Assert.Contains(PathUtil.GetAlbumFilePath(PathUtil.GetAlbumFolderPath(newAlbumId)), paths);

                // 無いアルバムは読めず、コピーもされない
                var missingId = "C" + Guid.NewGuid().ToString("N");
                Assert.Null(AlbumDataAccessor.Instance.LoadAlbum(missingId));
                Assert.False(AlbumDataAccessor.Instance.CopyAlbum(missingId, missingId + "x", "save-3"));
                // A failed copy leaves no target folder behind.
                Assert.False(Directory.Exists(PathUtil.GetAlbumFolderPath(missingId + "x")));
            }
            finally
            {
                foreach (var id in new[] { albumId, newAlbumId })
                {
                    // The Exists guard is needed because Directory.Delete throws on a missing
                    // folder, and an early failure may leave either folder uncreated.
                    if (Directory.Exists(PathUtil.GetAlbumFolderPath(id))) Directory.Delete(PathUtil.GetAlbumFolderPath(id), true);
                }
            }
        }

        [Fact]
        public void DateTimeUtil_ParsesExifAndNoticeDates()
        {
            // EXIF 撮影日時（PhotoMetaData.GetDateTime、TermControl.SetDate）
            Assert.Equal(new DateTime(2021, 3, 4, 12, 34, 56), DateTimeUtil.ToDateTime("2021:03:04 12:34:56"));
            // お知らせの開始日（InfomationItemControl、RemoteConfigAccessor が "yyyy-MM-dd" で作る）
            Assert.Equal("2024.3.5", DateTimeUtil.ToDateTime("2024-03-05", DateFormatType.Hyphen).ToString("yyyy.M.d"));
            // The Slash format accepts a single-digit month and day.
            Assert.Equal(new DateTime(2024, 3, 5), DateTimeUtil.ToDateTime("2024/3/5", DateFormatType.Slash));
            // 書式違いは MinValue
            Assert.Equal(DateTime.MinValue, DateTimeUtil.ToDateTime("2024-03-05"));
            // Null also gives MinValue rather than throwing.
            Assert.Equal(DateTime.MinValue, DateTimeUtil.ToDateTime(null));
        }

        [Fact]
        public void DateTimeUtil_DayBoundsAndExpireDates()
        {
            var date = new DateTime(2024, 2, 29, 15, 30, 10);
            // StartDateTime keeps only the date at midnight; EndDateTime gives the same day at
            // 23:59:59 with no fractional seconds, and a leap day works like any other day.
            Assert.Equal(new DateTime(2024, 2, 29), DateTimeUtil.StartDateTime(date));
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59), DateTimeUtil.EndDateTime(date));
            // 未選択の DatePicker は MinValue
            Assert.Equal(DateTime.MinValue, DateTimeUtil.StartDateTime(default(DateTime)));
            // For default(DateTime) the end bound is 23:59:59 on the first day of year 1, not
            // MinValue.
            Assert.Equal(new DateTime(1, 1, 1, 23, 59, 59), DateTimeUtil.EndDateTime(default(DateTime)));

            // サーバーの UTC 有効期限をローカル時刻にして、有効期限判定で読める
            var local = DateTimeUtil.ConvertUtcToLocalTime("2024-05-01T22:00:00");
            var expected = new DateTime(2024, 5, 1, 22, 0, 0, DateTimeKind.Utc).ToLocalTime();
            // The local string uses yyyy/MM/dd HH:mm:ss in the invariant culture; the expected
            // value is built the same way because it depends on the machine's time zone.
            Assert.Equal(expected.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture), local);
            // ConvertStrToDateTime reads that string back to the same local time, so the two
            // conversions round-trip.
            Assert.Equal(expected, DateTimeUtil.ConvertStrToDateTime(local));
            // Text that is not a time passes through ConvertUtcToLocalTime unchanged, while
            // ConvertStrToDateTime gives null for it and for null.
            Assert.Equal("不明", DateTimeUtil.ConvertUtcToLocalTime("不明"));
            Assert.Null(DateTimeUtil.ConvertStrToDateTime("不明"));
            Assert.Null(DateTimeUtil.ConvertStrToDateTime(null));
        }
    }
}
