using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            // SplashController の各段と同じ呼び方
            using (var accessor = new WebApiAccessor())
            {
                Assert.True(accessor.GetVersionInfo().CheckResponse());
                var initialInfo = accessor.GetInitialInfo();
                Assert.True(initialInfo.CheckResponse());
                Assert.True(InitialInfoDataAccessor.Instance.SetData(initialInfo.InitialInfo));

                var folder = CreateFolder();
                var covers = initialInfo.InitialInfo.CoverDesignCategoryList.SelectMany(c => c.DesignIdList.Select(d => new HalfCoverThumbnailItem
                {
                    CoverCategoryId = c.DesignCategoryId,
                    DesignId = d.DesignId,
                    StoragePath = Path.Combine(folder, d.DesignId + ".png"),
                })).ToList();
                covers.Add(new HalfCoverThumbnailItem { IsRewrite = false, StoragePath = Path.Combine(folder, "kept.png") });
                var results = await accessor.GetHalfCoverThumbnailParallelAsync(covers, 2);
                Assert.All(results, r => Assert.Equal(0, r.Result));
                Assert.All(covers.Take(covers.Count - 1), c => Assert.True(File.Exists(c.StoragePath)));
                Assert.False(File.Exists(covers.Last().StoragePath));

                // バナー画像：結果はキーと同じ順に返り、画像でない応答や無いURLは失敗になる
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
            // ログイン時のローカル保存の Web 保存化(AlbumController.SaveLocalSaveData)と、本棚の保存データの
            // 確認・コピー・スマホで編集・削除(AlbumController の各操作)を AlbumUserCheckHelper で行う
            using (var accessor = new WebApiAccessor())
            {
                var login = mSettings.UserInfo.Login = Login(accessor);
                SetLocalSaveData((await accessor.GetAlbumIdAsync()).AlbumId);
                var saved = await AlbumUserCheckHelper.CallPostSaveData();
                Assert.True(saved.FuncResult == 0 && saved.SaveResult);

                // BookshelfController と同じく一覧の項目にトークンを持たせる
                var data = Assert.Single((await accessor.GetSaveDataListAsync(login)).SaveDataList);
                Assert.Equal(saved.SaveId, data.SaveId);
                Assert.Equal("夏の旅行", data.Title);
                data.Token = login.Token;

                var check = await AlbumUserCheckHelper.CallSaveDataCheck(data);
                Assert.True(check.CheckResponse() && check.CheckResult);
                Assert.Equal(SaveResponseStatus.None, check.Status);

                // AlbumController.CopyAsync と同じく新しいアルバムIDでコピーする
                data.NewAlbumId = (await accessor.GetAlbumIdAsync()).AlbumId;
                var copy = await AlbumUserCheckHelper.CallSaveDataCopy(data);
                Assert.True(copy.CheckResponse() && copy.CopyResult);
                Assert.True((await AlbumUserCheckHelper.CallSaveDataShare(copy.SaveId)).ShareResult);

                var removed = await AlbumUserCheckHelper.CallSaveDataDelete(data);
                Assert.True(removed.FuncResult == 0 && removed.RemoveResult);
                var left = Assert.Single((await accessor.GetSaveDataListAsync(login)).SaveDataList);
                Assert.Equal(copy.SaveId, left.SaveId);
                Assert.True(left.Share);
                // 消えた保存データ(NoSaveData)の確認は打ち切られる
                Assert.Equal(SaveResponseStatus.NoSaveData, (await accessor.GetSaveDataCheckAsync(data)).Status);
                Assert.Null(await AlbumUserCheckHelper.CallSaveDataCheck(data));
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
        public async Task TempSaveData_ResumeLaterShelfDeleteAndConvertOnLogin()
        {
            // 未ログインで「後から再開」したローカル保存は一時保存になる(AlbumController.UpdateTempSaveDataAsync)
            SetLocalSaveData("album");
            Assert.Equal(SaveResponseStatus.None, await TempSaveDataHelper.SaveTempDataAsync());
            Assert.False(mSettings.HasLocalSaveData || File.Exists(UserSettingsAccessor.Instance.GetTempSaveDataFilePath()));
            Assert.Equal("album", mSettings.AlbumId);
            var saveId = mSettings.SaveId;

            // 本棚の一時保存データ(BookshelfController.UpdateTempDataAsync)は期限内
            var temp = await TempSaveDataHelper.GetTempSaveDataAsync();
            Assert.Equal(new[] { saveId, "album", "夏の旅行" }, new[] { temp.SaveId, temp.AlbumId, temp.Title });
            Assert.False(mSettings.CheckLocalSaveExpireDate(DateTimeUtil.ConvertStrToDateTime(temp.ExpireDate).Value));

            // 一時保存の削除(EditAlbumItemControl.TempDeleteButton_Click)
            Assert.True(await TempSaveDataHelper.CallDeleteTempSaveApiAsync());
            Assert.Null(await TempSaveDataHelper.GetTempSaveDataAsync());
            Assert.Null(mSettings.SaveId);

            // ログイン時(LoginDialog -> AlbumController.ConvertSaveDataAsync)、一時保存が無ければ NoSaveData、
            // あれば会員の保存データに変わる
            using (var accessor = new WebApiAccessor())
            {
                mSettings.UserInfo.Login = Login(accessor);
                var none = await AlbumUserCheckHelper.CallSaveDataConvert();
                Assert.False(none.ConvertResult);
                Assert.Equal(SaveResponseStatus.NoSaveData, none.Status);

                SetLocalSaveData("album");
                await TempSaveDataHelper.SaveTempDataAsync();
                var converted = await AlbumUserCheckHelper.CallSaveDataConvert();
                Assert.True(converted.FuncResult == 0 && converted.ConvertResult);
                Assert.Equal(converted.SaveId, mSettings.SaveId);
                Assert.Equal(converted.SaveId, Assert.Single((await accessor.GetSaveDataListAsync(mSettings.UserInfo.Login)).SaveDataList).SaveId);
                Assert.Null(await TempSaveDataHelper.GetTempSaveDataAsync());
            }
        }

        [Fact]
        public void Login_AuthorizesMailAndPasswordOnly_LogoutClearsToken()
        {
            // LoginHelper.DoLoginAsync の判定(CheckResponse かつ Authorized)
            using (var accessor = new WebApiAccessor())
            {
                var response = accessor.PostLogin("user@example.com", "password");
                Assert.True(response.CheckResponse() && response.Authorized);
                Assert.False(string.IsNullOrEmpty(response.Token));
                Assert.Equal("user@example.com", response.UserName);

                // ドロワーのログアウト(LoginHelper.DoLogout)はログイン情報を消して保存する
                mSettings.UserInfo.Login = new LoginInfo { Token = response.Token };
                UserSettingsAccessor.Instance.Save();
                LoginHelper.DoLogout();
                UserSettingsAccessor.Instance.Load();
                Assert.False(mSettings.UserInfo.IsLogin || LoginHelper.IsLogin);

                response = accessor.PostLogin("user@example.com", "");
                Assert.True(response.CheckResponse());
                Assert.False(response.Authorized);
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
