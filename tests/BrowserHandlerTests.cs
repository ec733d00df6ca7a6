/*
 * Drives page-to-C# API requests through the same path the browser uses. Each test builds a
 * CefSharp request under the back API prefix, asks HttpsHandlerFactory.Create for a handler, runs
 * ProcessRequestAsync on it, and then checks the status, MIME type, headers and body. Before each
 * test the constructor loads the settings, retailer info, thumbnail folder and user settings that
 * the handlers read. Tests change shared singletons such as the current edit album and user
 * settings directly. The App collection keeps them from running in parallel with other classes
 * that touch the same state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using YAHomeWindows.Accessor;
using YAHomeWindows.CefSharp;
using YAHomeWindows.CefSharp.Helper;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// ページから C# への呼び出し（/back2/api/...）を、ブラウザと同じく HttpsHandlerFactory.Create と
    /// ハンドラの ProcessRequestAsync で確かめる
    /// </summary>
    [Collection("App")]
    public class BrowserHandlerTests
    {
        /// <summary>
        /// Prefix shared by every routed call. Paths under /back2/ that lack the api segment get no
        /// handler, as Create_ReturnsNull_OutsideBackApi checks.
        /// </summary>
        private const string Api = "https://localhost/back2/api/";

        /// <summary>
        /// xUnit makes a new instance for each test, so this setup runs before every Fact. Load
        /// must come first, because retailer info is initialized from the retailer type in the
        /// loaded settings.
        /// </summary>
        public BrowserHandlerTests()
        {
            // 起動時（App.Initialize）と同じ順で設定・販売店情報・サムネイルフォルダ・ユーザー設定を用意する
            ApplicationSettingsAccessor.Instance.Load();
            RetailerInfoDataAccessor.Instance.Initialize(ApplicationSettingsAccessor.Instance.Settings.SystemInfo.GetRetailerType());
            DirectoryUtil.CreateThumbnailsFolder();
            UserSettingsAccessor.Instance.Load();
        }

        /// <summary>ページの要求を処理したハンドラ（ルートがなければ null）</summary>
        private static global::CefSharp.ResourceHandler Request(string url)
        {
            // Only Url is set, and null is passed for the browser, frame and callback. The
            // handlers under test must therefore produce their response from the URL and shared
            // state alone.
            var request = new global::CefSharp.Request { Url = url };
            var handler = (global::CefSharp.ResourceHandler)new HttpsHandlerFactory().Create(null, null, HttpsHandlerFactory.SchemeName, request);
            if (handler != null)
            {
                // Continue means the handler finished its response during this call. The tests
                // read status, stream and headers straight after, without waiting on a callback.
                Assert.Equal(global::CefSharp.CefReturnValue.Continue, handler.ProcessRequestAsync(request, null));
            }
            // Null is returned untouched when no route matched, so callers can assert Null for
            // unrouted URLs. A non-null handler has already been processed.
            return handler;
        }

        /// <summary>
        /// Only for successful JSON answers: it checks for 200, a JSON MIME type and a declared
        /// length equal to the stream length, then reads the body as UTF-8 and parses it. Error
        /// answers are checked through StatusCode instead.
        /// </summary>
        private static JToken Json(global::CefSharp.ResourceHandler handler)
        {
            Assert.Equal(200, handler.StatusCode);
            Assert.Equal("application/json", handler.MimeType);
            Assert.Equal(handler.Stream.Length, handler.ResponseLength);
            return JToken.Parse(new StreamReader(handler.Stream, Encoding.UTF8).ReadToEnd());
        }

        [Fact]
        public void PhotoInfo_AnswersAddedPhotos_WithRotatedSize()
        {
            // Orientation 6 is the EXIF value for a 90-degree rotation, so the handler must swap
            // the sides. The first photo, stored 4000x3000, is answered as 3000 wide and 4000
            // high. The second photo has no orientation and keeps its 4000 width.
            var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            album.AddPhotoMetaDataList = new List<PhotoMetaData>
            {
                new PhotoMetaData { PhotoId = "app_1", Width = 4000, Height = 3000, Orientation = 6, HasExif = true, ExifDateTime = "2024:05:01 10:00:00" },
                new PhotoMetaData { PhotoId = "app_2", Width = 4000, Height = 3000 },
            };
            var list = (JArray)Json(Request(Api + "photoinfo"));
            Assert.Equal(new[] { "app_1", "app_2" }, list.Select(p => (string)p["PhotoId"]));
            Assert.Equal(3000, (int)list[0]["Width"]);
            Assert.Equal(4000, (int)list[0]["Height"]);
            Assert.Equal("2024:05:01 10:00:00", (string)list[0]["ExifDateTime"]);
            Assert.Equal(4000, (int)list[1]["Width"]);

            // A null added-photo list is answered with 500, not with an empty array.
            album.AddPhotoMetaDataList = null;
            Assert.Equal(500, Request(Api + "photoinfo").StatusCode);
        }

        [Fact]
        public void PhotoThumbnail_AnswersJpegFromThumbnailsFolder_OnlyForPlainFilter()
        {
            // The random 32-hex-digit id keeps the file unique. The page asks for it as app_ plus
            // this id, and the handler must map that back to <id>.jpg in the thumbnails folder.
            string devicePhotoId = Guid.NewGuid().ToString("N");
            string path = Path.Combine(PathUtil.GetThumbnailsFolderPath(), devicePhotoId + ".jpg");
            // A blank 8x6 bitmap is enough, because only the bytes are compared afterward.
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.Save(path, ImageFormat.Jpeg);
            }
            try
            {
                var handler = Request(Api + "photothumbnail?photoId=app_" + devicePhotoId + "&imageFilter=0");
                Assert.IsType<PhotoThumbnailHandler>(handler);
                Assert.Equal(200, handler.StatusCode);
                Assert.Equal("image/jpeg", handler.MimeType);
                // A max-age of 2592000 seconds lets the browser cache the thumbnail for 30 days
                // (2592000 / 86400).
                Assert.Equal("max-age=2592000", handler.Headers["Cache-Control"]);
                // ResponseLength has a value for this handler, so it sizes the buffer. The test
                // reads the stream once and disposes it, the way the browser would after consuming
                // it.
                var bytes = new byte[handler.ResponseLength.Value];
                handler.Stream.Read(bytes, 0, bytes.Length);
                handler.Stream.Dispose();
                // The body must be the file's bytes unchanged, not a re-encoded image.
                Assert.Equal(File.ReadAllBytes(path), bytes);

                // フィルタ付き・サムネイルのない写真はハンドラなし（ブラウザが既定の処理をする）
                Assert.Null(Request(Api + "photothumbnail?photoId=app_" + devicePhotoId + "&imageFilter=1"));
                // A photo id with no file in the thumbnails folder also yields no handler.
                Assert.Null(Request(Api + "photothumbnail?photoId=app_missing&imageFilter=0"));
            }
            finally
            {
                // Runs even when an assertion fails, so the shared thumbnails folder does not
                // collect test files.
                File.Delete(path);
            }
        }

        [Fact]
        public void TutorialStatus_AnswersSavedStatus()
        {
            var settings = UserSettingsAccessor.Instance.Settings;
            // The setting holds a JSON string that the route returns parsed. A null setting is
            // answered as a JSON null with 200, and text that does not parse is answered with 500.
            settings.TutorialStatus = "{\"Edit\":true,\"Preview\":false}";
            var json = Json(Request(Api + "gettutorialstatus"));
            Assert.True((bool)json["Edit"]);
            Assert.False((bool)json["Preview"]);

            settings.TutorialStatus = null;
            Assert.Equal(JTokenType.Null, Json(Request(Api + "gettutorialstatus")).Type);

            settings.TutorialStatus = "{broken";
            Assert.Equal(500, Request(Api + "gettutorialstatus").StatusCode);
        }

        [Fact]
        public void AnalyticsLog_AnswersOkForAnEvent_AndBadRequestWithoutQuery()
        {
            // tap_button と layouted_photos は FirebaseLogAccessor（ログ用 WPF ウィンドウを持つ）へ渡るため、
            // WPF のない Mono では名前の合わないイベント（ログだけ書いて 200）で確かめる
            Assert.Equal(200, Request(Api + "analyticslog?EventName=Tap_Button&ScreenId=Top&ButtonNum=1").StatusCode);
            // The same route with no query at all answers 400.
            Assert.Equal(400, Request(Api + "analyticslog").StatusCode);
        }

        [Fact]
        public void ExistingPhotoCheck_ListsPhotosWhoseOriginalIsMissingOrChanged()
        {
            // A real file is needed because the expected id is computed from it by
            // ThumbnailHelper.GetDevicePhotoId.
            string original = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllText(original, "original");
            try
            {
                // Only this id matches the computation for the current file. app_changed points at
                // the same file under another id and is reported, app_gone's file does not exist,
                // and app_unknown is not in the album.
                string okId = "app_" + ThumbnailHelper.GetDevicePhotoId(original);
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = new List<PhotoMetaData>
                {
                    new PhotoMetaData { PhotoId = okId, OriginalFilePath = original },
                    new PhotoMetaData { PhotoId = "app_gone", OriginalFilePath = original + ".gone" },
                    new PhotoMetaData { PhotoId = "app_changed", OriginalFilePath = original },
                };
                // Ids are sent comma-separated in PhotoId. The answer lists the problem ids in
                // request order, including the one the album does not hold.
                var json = Json(Request(Api + "existingphotocheck?PhotoId=" + okId + ",app_gone,app_changed,app_unknown"));
                Assert.True((bool)json["success"]);
                Assert.Equal(new[] { "app_gone", "app_changed", "app_unknown" }, json["existingPhotoIdList"].Select(p => (string)p["PhotoId"]));

                // No query answers 400, but a query without PhotoId answers 500.
                Assert.Equal(400, Request(Api + "existingphotocheck").StatusCode);
                Assert.Equal(500, Request(Api + "existingphotocheck?Other=1").StatusCode);
            }
            finally
            {
                File.Delete(original);
            }
        }

        [Fact]
        public void UploadOriginalPhoto_SavesRequestedIdsInTempAlbum()
        {
            // Ids are sent comma-separated, and the answer only reports success.
            var json = Json(Request(Api + "uploadoriginalphoto?PhotoId=app_a,app_b"));
            Assert.True((bool)json["success"]);

            // 保存された TempAlbumInfo.xml から読み直しても ID が残っている
            TempAlbumInfoAccessor.Instance.Load();
            Assert.Equal(new[] { "app_a", "app_b" }, TempAlbumInfoAccessor.Instance.CurrentEditAlbum.OriginalPhotoIdList.Select(p => p.PhotoId));

            // Without a query nothing is stored and the route answers 400.
            Assert.Equal(400, Request(Api + "uploadoriginalphoto").StatusCode);
        }

        [Fact]
        public void PrintImageIds_StoresIdsAndStatusUrl_FalseWithoutIds()
        {
            var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            // The status URL is escaped so that its own ? and = stay inside one query value. The
            // handler must store it unescaped.
            var json = Json(Request(Api + "printimageids?ids=p1,p2&updatestatusurl=" + Uri.EscapeDataString("https://localhost/status?id=1")));
            Assert.True((bool)json["success"]);
            Assert.Equal(new[] { "p1", "p2" }, album.PrintImageIdList.Select(p => p.PrintImageId));
            Assert.Equal("https://localhost/status?id=1", album.UpdateStatusURL);

            // With no ids the route still answers 200, but with success false, and leaves the
            // earlier list untouched. With no query at all it answers 400.
            Assert.False((bool)Json(Request(Api + "printimageids?updatestatusurl=x"))["success"]);
            Assert.Equal(new[] { "p1", "p2" }, album.PrintImageIdList.Select(p => p.PrintImageId));
            Assert.Equal(400, Request(Api + "printimageids").StatusCode);
        }

        [Fact]
        public async Task LoginCheck_AnswersLoginAndCookieValues_UnauthorizedWithoutDwSid()
        {
            var settings = UserSettingsAccessor.Instance.Settings;
            var cookieManager = global::CefSharp.Cef.GetGlobalCookieManager();
            try
            {
                // LoginHelper.DoLoginAsync が保存するログイン情報（Cookie は 名前:値）
                settings.UserInfo.Login = new LoginInfo { MailAddress = "user@example.com", Password = "pw", Token = "t1", DwSid = "dwsid:sid1", DwSecureToken = "dwsecuretoken_1:tok1" };
                // The stored name:value strings are split at the colon. The secure token gives
                // tokenName and tokenVal, while for the session id only its value is returned as
                // dwsid.
                var json = Json(Request(Api + "logincheck"));
                Assert.Equal(new[] { "user@example.com", "pw", "t1", "dwsecuretoken_1", "tok1", "sid1" },
                    new[] { "email", "password", "token", "tokenName", "tokenVal", "dwsid" }.Select(k => (string)json[k]));

                // 同じ値を Cookie にすると、販売店情報のカートのホストで送られる
                await new CookieHelper().SetCookiesAsync(settings.UserInfo.Login.DwSid, settings.UserInfo.Login.DwSecureToken);
                // The cookies are read back for the cart URL built from retailer info, with
                // HttpOnly cookies included. They come back as name=value pairs in the order set.
                var cookies = await cookieManager.VisitUrlCookiesAsync(ConnectionUrlBuilder.GetCartUrl(), true);
                Assert.Equal(new[] { "dwsid=sid1", "dwsecuretoken_1=tok1" }, cookies.Select(c => c.ToString()));

                // Clearing the session id alone is enough to make the route answer 401.
                settings.UserInfo.Login.DwSid = null;
                Assert.Equal(401, Request(Api + "logincheck").StatusCode);
            }
            finally
            {
                // Resets the login and deletes every global cookie, so later tests start logged
                // out with an empty jar.
                settings.UserInfo.Login = null;
                await cookieManager.DeleteCookiesAsync();
            }
        }

        [Fact]
        public void LocalSaveDataForce_IsItsOwnRoute()
        {
            // Create is called without processing, so only the routing choice is checked: the
            // force sub-path maps to its own handler type.
            var force = new HttpsHandlerFactory().Create(null, null, HttpsHandlerFactory.SchemeName, new global::CefSharp.Request { Url = Api + "localsavedata/force" });
            Assert.IsType<LocalSaveDataForceHandler>(force);
        }

        [Fact]
        public void Create_ReturnsNull_OutsideBackApi()
        {
            // No handler is given for front pages, for unknown api names, or for back paths
            // without the api segment. The browser then handles those itself.
            Assert.Null(Request("https://localhost/front2/screen/start?AlbumId=1"));
            Assert.Null(Request(Api + "unknown"));
            Assert.Null(Request("https://localhost/back2/photoinfo"));
        }
    }
}
