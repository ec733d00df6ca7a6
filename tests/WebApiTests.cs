using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using AlbumService;
using Xunit;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// アルバムサービスの代替を localhost:10000 でプロセス内に起動する
    /// </summary>
    public class AlbumServiceFixture : IDisposable
    {
        private readonly AlbumServiceStub mService = new AlbumServiceStub("http://localhost:10000/").Start();

        public void Dispose() => mService.Dispose();
    }

    /// <summary>
    /// アルバムサービスとの通信を、アプリのコントローラ・ヘルパー(WPFに触れるものはその呼び方のアクセサ)で確かめる
    /// </summary>
    [Collection("App")]
    public class WebApiTests : IClassFixture<AlbumServiceFixture>
    {
        private UserSettings mSettings => UserSettingsAccessor.Instance.Settings;

        public WebApiTests()
        {
            ApplicationSettingsAccessor.Instance.Load();
            RetailerInfoDataAccessor.Instance.Initialize(ApplicationSettingsAccessor.Instance.Settings.SystemInfo.GetRetailerType());
            UserSettingsAccessor.Instance.Load();
            mSettings.UserInfo.Login = null;
            // 起動時(SplashController.CheckApplicationId)と同じく端末固有IDを受け取る
            using (var accessor = new WebApiAccessor())
            {
                mSettings.ApplicationId = accessor.GetApplicationId().ApplicationId;
            }
            WebApiController.Instance.Initialize(new DependencyObject());
        }

        [Fact]
        public async Task Splash_VersionInitialInfoCoversAndWebImages()
        {
            // SplashController.Startup の各段（画面とリモートコンフィグに触れない段）をアプリと同じ順に
            var splash = new SplashController();
            string updating = null;
            splash.AppUpdating += (current, latest) => updating = current + ">" + latest;
            Step<object>(splash, "VersionUpApplication");
            Assert.Null(updating);
            var appVer = RetailerInfoDataAccessor.Instance.AppVer;
            RetailerInfoDataAccessor.Instance.AppVer = "0.9.0";
            try { Step<object>(splash, "VersionUpApplication"); } finally { RetailerInfoDataAccessor.Instance.AppVer = appVer; }
            Assert.Equal("0.9.0>1.0.0", updating);

            // 端末固有ID：保存済みならそのまま、無ければ受け取って保存する
            var applicationId = mSettings.ApplicationId;
            Assert.True(Step<bool>(splash, "CheckApplicationId"));
            Assert.Equal(applicationId, mSettings.ApplicationId);
            mSettings.ApplicationId = null;
            Assert.True(Step<bool>(splash, "CheckApplicationId"));
            UserSettingsAccessor.Instance.Load();
            Assert.False(string.IsNullOrEmpty(mSettings.ApplicationId));
            Assert.NotEqual(applicationId, mSettings.ApplicationId);

            // 初期情報と表紙サムネイル：保存先が初期情報に書き戻され、画像の読み込みが始まる
            Assert.True(Step<bool>(splash, "GetInitialInformation"));
            var coverRoot = PathUtil.GetCoverFolderPathRoot(ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId);
            if (Directory.Exists(coverRoot)) Directory.Delete(coverRoot, true);
            DesignDataAccessor.Instance.Load();
            Assert.True(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            var designs = InitialInfoDataAccessor.Instance.InitialInfo.CoverDesignCategoryList.SelectMany(c => c.DesignIdList).ToList();
            Assert.All(designs, d => Assert.NotNull(d.GetImage()));
            Assert.True(Step<bool>(splash, "StartLoadImage"));

            // 次の起動：チェックサムが同じでファイルがあれば取り直さず、変わったものだけ取り直す
            designs.ForEach(d => File.WriteAllBytes(d.FilePath, new byte[] { 1 }));
            designs[1].CheckSum += "x";
            Assert.True(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            Assert.Equal(1, new FileInfo(designs[0].FilePath).Length);
            Assert.NotEqual(1, new FileInfo(designs[1].FilePath).Length);

            // バナー画像（GetWebImagesAsync はリモートコンフィグの窓に触れるので、その呼び方で）：
            // 結果はキーと同じ順に返り、画像でない応答や無いURLは失敗になる
            var folder = CreateFolder();
            var baseUrl = WebApiUrlBuilder.GetBaseUrl() + "/back2/api/";
            var images = new Dictionary<string, string>
            {
                [baseUrl + "HalfCoverThumbnail?retailerId=0&designCategoryId=C01&designId=D001"] = Path.Combine(folder, "banner.png"),
                [baseUrl + "VersionInformation?RetailerId=0"] = Path.Combine(folder, "version.png"),
                [baseUrl + "Missing"] = Path.Combine(folder, "missing.png"),
            };
            using (var webAccessor = new WebDataAccessor())
            {
                var imageResults = await webAccessor.GetAllWebImageToStrageParallelAsync(images, 2, true);
                Assert.Equal(new[] { WebDataAccessResult.Success, WebDataAccessResult.ReceiveUnsopportImageFormat, WebDataAccessResult.Fail }, imageResults);
            }
            Assert.True(File.Exists(Path.Combine(folder, "banner.png")));
        }

        [Fact]
        public async Task AutoLayout_AlbumIdProductInfoThumbnailsAnalysisLayoutIOResult()
        {
            var album = await CreateAlbumAsync();
            Assert.Equal(mSettings.ApplicationId, album.ApplicationId);

            using (var uploader = new ThumbnailUploader())
            {
                var completed = false;
                uploader.AllCompleted += () => completed = true;
                await uploader.ThumbnailUploadAsync(album.PhotoMetaDataList);
                Assert.True(completed);
            }
            using (var accessor = new WebApiAccessor())
            {
                var check = accessor.CheckUploadedPhoto(album.PhotoMetaDataList.Select(m => m.DevicePhotoId).ToList());
                Assert.Equal(3, check.CheckResultList.Count(c => !c.RequirementTh && c.Requirement));
            }

            using (var analysis = new SingleAnalysisStatusWatcher())
            using (var layout = new AutoLayoutStatusWatcher())
            {
                var analysed = new TaskCompletionSource<bool>();
                analysis.SingleAnalysisComplete += () => analysed.TrySetResult(true);
                analysis.StartPollingAsync(album.AlbumId);
                await Within(analysed.Task);

                var laidOut = new TaskCompletionSource<List<PhotoIdItem>>();
                layout.AutoLayoutComplete += list => laidOut.TrySetResult(list);
                Assert.Equal(0, await WebApiController.Instance.AutoLayoutAsync(album, null));
                layout.StartPollingAsync(album);
                var photoIdList = await Within(laidOut.Task);
                Assert.Equal(album.PhotoMetaDataList.Select(m => m.PhotoId), photoIdList.Select(p => p.PhotoId));
            }
        }

        [Fact]
        public async Task Order_OriginalsUploadedCompositionUnpaidCartDeleted()
        {
            var album = await CreateAlbumAsync();
            album.OriginalPhotoIdList = album.PhotoMetaDataList.Select(m => new PhotoIdItem { PhotoId = m.PhotoId }).ToList();
            using (var uploader = new PhotoUploader())
            {
                var completed = new TaskCompletionSource<bool>();
                uploader.AllCompleted += () => completed.TrySetResult(true);
                uploader.OnError += funcResult => completed.TrySetResult(false);
                Assert.False(await uploader.PhotoUploadAsync(album, true));
                Assert.True(await Within(completed.Task));
            }
            using (var accessor = new WebApiAccessor())
            {
                var original = accessor.CheckUploadedOriginal(album, null);
                Assert.Empty(original.ApplicationDevicePhotoList.Single(a => a.ApplicationId == album.ApplicationId).DevicePhotoList);

                var login = Login(accessor);
                album.PrintImageIdList = new List<PrintImageIdItem> { new PrintImageIdItem { PrintImageId = "1" } };
                Assert.True(await WebApiController.Instance.CompositionTaskAsync(album));
                Assert.False(await WebApiController.Instance.OrderConfirmAsync("s1,s2", login));
                Assert.Equal(0, await WebApiController.Instance.DeleteCartItemAsync());
                Assert.Empty((await accessor.PostPurchasedListAsync(login)).PurchasedList);
            }
        }

        [Fact]
        public async Task SaveData_PostListCheckCopyShareRemove()
        {
            using (var accessor = new WebApiAccessor())
            {
                var login = Login(accessor);
                SetLocalSaveData((await accessor.GetAlbumIdAsync()).AlbumId);
                var saved = await accessor.PostSaveDataAsync(mSettings, login, false);
                Assert.True(saved.FuncResult == 0 && saved.SaveResult);

                // BookshelfController と同じく一覧の項目にトークンを持たせる
                var data = Assert.Single((await accessor.GetSaveDataListAsync(login)).SaveDataList);
                Assert.Equal(saved.SaveId, data.SaveId);
                Assert.Equal("夏の旅行", data.Title);
                data.Token = login.Token;

                var check = await accessor.GetSaveDataCheckAsync(data);
                Assert.True(check.CheckResponse() && check.CheckResult);
                Assert.Equal(SaveResponseStatus.None, check.Status);

                // AlbumController.CopyAsync と同じく新しいアルバムIDでコピーする
                data.NewAlbumId = (await accessor.GetAlbumIdAsync()).AlbumId;
                var copy = await accessor.GetSaveDataCopyAsync(data);
                Assert.True(copy.CheckResponse() && copy.CopyResult);
                Assert.True((await accessor.GetSaveDataShareAsync(login, copy.SaveId)).ShareResult);

                var removed = await accessor.PostSaveDataListRemoveAsync(data);
                Assert.True(removed.FuncResult == 0 && removed.RemoveResult);
                var left = Assert.Single((await accessor.GetSaveDataListAsync(login)).SaveDataList);
                Assert.Equal(copy.SaveId, left.SaveId);
                Assert.True(left.Share);
                Assert.Equal(SaveResponseStatus.NoSaveData, (await accessor.GetSaveDataCheckAsync(data)).Status);
            }
        }

        [Fact]
        public async Task SaveData_ExpiredSessionAndOtherUsersData()
        {
            using (var accessor = new WebApiAccessor())
            {
                var owner = Login(accessor);
                SetLocalSaveData("album");
                var saved = await accessor.PostSaveDataAsync(mSettings, owner, false);

                // 認められないトークンはセッション切れ(AlbumUserCheckHelper の FUNCRESULT_LOGOUT)
                var expired = await accessor.GetSaveDataCheckAsync(new BookDataBase { Token = "expired", SaveId = saved.SaveId });
                Assert.Equal(WebApiAccessor.RESULT_SESSION_TIMEOUT, expired.FuncResult);
                Assert.Equal(WebApiAccessor.RESULT_SESSION_TIMEOUT, (await accessor.PostSaveDataAsync(mSettings, null, false)).FuncResult);

                var other = Login(accessor);
                var check = await accessor.GetSaveDataCheckAsync(new BookDataBase { Token = other.Token, SaveId = saved.SaveId });
                Assert.Equal(0, check.FuncResult);
                Assert.Equal(SaveResponseStatus.UnauthorizedUser, check.Status);
            }
        }

        [Fact]
        public async Task TempSaveData_PostTopRemoveAndConvertOnLogin()
        {
            using (var accessor = new WebApiAccessor())
            {
                SetLocalSaveData("album");
                var saved = await accessor.PostTempSaveDataAsync(mSettings);
                Assert.True(saved.SaveResult && !string.IsNullOrEmpty(saved.SaveId));
                var top = await accessor.GetTempSaveDataAsync();
                Assert.Equal(0, top.Result);
                Assert.Equal(saved.SaveId, top.TemporarilySaveDataItem.SaveId);

                // TempSaveDataHelper.CallDeleteTempSaveApiAsync と同じく保存IDだけで削除する
                Assert.Equal(0, (await accessor.PostTempSaveDataRemoveAsync(new BookDataBase { SaveId = saved.SaveId })).FuncResult);
                Assert.Null((await accessor.GetTempSaveDataAsync()).TemporarilySaveDataItem);

                // ログイン後は一時保存データを保存データに変換する(AlbumUserCheckHelper.CallSaveDataConvert)
                saved = await accessor.PostTempSaveDataAsync(mSettings);
                mSettings.UserInfo.Login = Login(accessor);
                var converted = await accessor.PostSaveDataConvertFromTempDataAsync();
                Assert.True(converted.FuncResult == 0 && converted.ConvertResult);
                Assert.Equal(saved.SaveId, Assert.Single((await accessor.GetSaveDataListAsync(mSettings.UserInfo.Login)).SaveDataList).SaveId);
                Assert.Null((await accessor.GetTempSaveDataAsync()).TemporarilySaveDataItem);
            }
        }

        [Fact]
        public void Login_AuthorizesMailAndPasswordOrStoreCookies()
        {
            // LoginHelper.DoLoginAsync の判定(CheckResponse かつ Authorized)
            using (var accessor = new WebApiAccessor())
            {
                var response = accessor.PostLogin("user@example.com", "password");
                Assert.True(response.CheckResponse() && response.Authorized);
                Assert.False(string.IsNullOrEmpty(response.Token));
                Assert.Equal("user@example.com", response.UserName);

                response = accessor.PostLogin("user@example.com", "");
                Assert.True(response.CheckResponse());
                Assert.False(response.Authorized);

                // 提携先(RetailerId != 0)は隠しログイン窓のクッキーで OCAPI 認証する
                Assert.True(accessor.PostLoginOCAPI("dwsid", "dwsecuretoken").Authorized);
                Assert.False(accessor.PostLoginOCAPI(null, null).Authorized);
            }
        }

        [Fact]
        public async Task SendDeviceInfo_ReturnsFileName()
        {
            var folder = CreateFolder();
            var paths = new List<string> { Path.Combine(folder, "UserSettings.xml"), Path.Combine(folder, "YA_20240101.txt") };
            paths.ForEach(path => File.WriteAllText(path, path));
            using (var accessor = new WebApiAccessor())
            {
                // SendInfoHelper.PostSendDeviceInfoFile と同じ呼び方
                var response = await accessor.SendDeviceInfoFileAsync(paths, "V5");
                Assert.True(response.CheckResponse());
                Assert.EndsWith(".zip", response.FileName);
            }
        }

        [Fact]
        public async Task UnknownAlbumOrNoService_GiveTheFailureCallersCheck()
        {
            var unknown = new AlbumInfo(mSettings.ApplicationId, "unknown") { Product = new ProductInfo(), PhotoMetaDataList = new List<PhotoMetaData>() };
            Assert.False(await WebApiController.Instance.PostProductInfoAsync(unknown));
            Assert.NotEqual(0, await WebApiController.Instance.AutoLayoutAsync(unknown, null));

            try
            {
                ApplicationSettingsAccessor.Instance.Settings.SystemInfo.BaseUrl = "http://localhost:1";
                Assert.Null(await WebApiController.Instance.GetAlbumInfoAsync());
                using (var accessor = new WebApiAccessor())
                {
                    Assert.False(accessor.GetVersionInfo().CheckResponse());
                    Assert.Equal(WebApiAccessor.RESULT_NOT_CONNECTED, (await accessor.GetSaveDataCheckAsync(new BookDataBase())).FuncResult);
                }
            }
            finally
            {
                ApplicationSettingsAccessor.Instance.Load();
            }
        }

        /// <summary>
        /// AutoLayoutController と同じくアルバムIDを受け取り、写真3枚で製品登録する
        /// </summary>
        private async Task<AlbumInfo> CreateAlbumAsync()
        {
            var album = await WebApiController.Instance.GetAlbumInfoAsync();
            album.Product = new ProductInfo { ProductId = "HC_A4_24", ServiceId = "HC_A4", PageNumber = 24 };
            var folder = CreateFolder();
            album.PhotoMetaDataList = Enumerable.Range(1, 3).Select(i => new PhotoMetaData
            {
                DevicePhotoId = "P" + i,
                PhotoId = album.ApplicationId + "_P" + i,
                Width = 400,
                Height = 300,
                ThumbnailFilePath = Path.Combine(folder, i + "_thumb.jpg"),
                OriginalFilePath = Path.Combine(folder, i + ".jpg"),
            }).ToList();
            album.PhotoMetaDataList.ForEach(m =>
            {
                File.WriteAllBytes(m.ThumbnailFilePath, new byte[] { 0xFF, 0xD8, 1 });
                File.WriteAllBytes(m.OriginalFilePath, new byte[] { 0xFF, 0xD8, 2 });
            });
            Assert.True(await WebApiController.Instance.PostProductInfoAsync(album));
            return album;
        }

        private void SetLocalSaveData(string albumId)
        {
            mSettings.AlbumId = albumId;
            mSettings.SaveId = null;
            mSettings.ProductId = "HC_A4_24";
            mSettings.SaveDataTitle = "夏の旅行";
            mSettings.LocalSaveData = "{}";
        }

        /// <summary>
        /// 新しいユーザーでログインし、LoginHelper.DoLoginAsync と同じくログイン情報を作る
        /// </summary>
        private static LoginInfo Login(WebApiAccessor accessor)
        {
            var response = accessor.PostLogin(Guid.NewGuid().ToString("N") + "@example.com", "password");
            return new LoginInfo { UserName = response.UserName, LoginTime = response.LoginTime, Token = response.Token };
        }

        private static T Step<T>(SplashController splash, string name)
        {
            return (T)typeof(SplashController).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(splash, null);
        }

        private static string CreateFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "webapi_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(30000)));
            return await task;
        }
    }
}
