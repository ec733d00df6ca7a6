/*
 * Exercises the app's album-service calls end to end against an AlbumServiceStub, which
 * AlbumServiceFixture starts in process once for the class and disposes afterward. Before every
 * test the constructor reloads settings, clears the login, takes a new application id from the
 * service and initializes WebApiController, as at startup. Tests walk the flows in the order the
 * app runs them: splash steps, album creation and product registration, thumbnail upload, analysis
 * and layout polling, original upload and ordering, saved and temp-saved data, login, device-info
 * upload and failures. Private steps are reached by reflection. Failures are caused by pointing
 * BaseUrl at an unreachable port, with settings reloaded in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
using YAHomeWindows.Helper.Converter;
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
        /// <summary>
        /// Started in the field initializer, so the service is already listening when the first
        /// test constructor calls it. With IClassFixture, xUnit makes one fixture for all tests in
        /// the class.
        /// </summary>
        private readonly AlbumServiceStub mService = new AlbumServiceStub("http://localhost:10000/").Start();

        /// <summary>
        /// Stops the service once every test in the class has run.
        /// </summary>
        public void Dispose() => mService.Dispose();
    }

    /// <summary>
    /// アルバムサービスとの通信を、アプリのコントローラ・ヘルパー(WPFに触れるものはその呼び方のアクセサ)で確かめる
    /// </summary>
    [Collection("App")]
    public class WebApiTests : IClassFixture<AlbumServiceFixture>
    {
        /// <summary>
        /// Expression-bodied, so each use reads whatever Settings the accessor holds after the
        /// latest Load, instead of one object captured earlier.
        /// </summary>
        private UserSettings mSettings => UserSettingsAccessor.Instance.Settings;

        /// <summary>
        /// Runs before every test. The login is cleared so each test starts logged out, and the
        /// saved application id is replaced by a new one from the service.
        /// </summary>
        public WebApiTests()
        {
            ApplicationSettingsAccessor.Instance.Load();
            RetailerInfoDataAccessor.Instance.Initialize(ApplicationSettingsAccessor.Instance.Settings.SystemInfo.GetRetailerType());
            DirectoryUtil.CreateThumbnailsFolder();
            UserSettingsAccessor.Instance.Load();
            mSettings.UserInfo.Login = null;
            // 起動時(SplashController.CheckApplicationId)と同じく端末固有IDを受け取る
            using (var accessor = new WebApiAccessor())
            {
                mSettings.ApplicationId = accessor.GetApplicationId().ApplicationId;
            }
            // A plain DependencyObject is passed where the controller takes one, since no window
            // exists here.
            WebApiController.Instance.Initialize(new DependencyObject());
        }

        [Fact]
        public async Task Splash_VersionInitialInfoCoversAndWebImages()
        {
            // SplashController.Startup の各段（画面とリモートコンフィグに触れない段）をアプリと同じ順に
            var splash = new SplashController();
            // Records the AppUpdating arguments as current>latest. It stays null while the version
            // is current. With AppVer forced to 0.9.0, the version the service reports gives
            // 0.9.0>1.0.0.
            string updating = null;
            splash.AppUpdating += (current, latest) => updating = current + ">" + latest;
            Step<object>(splash, "VersionUpApplication");
            Assert.Null(updating);
            var appVer = RetailerInfoDataAccessor.Instance.AppVer;
            RetailerInfoDataAccessor.Instance.AppVer = "0.9.0";
            // AppVer is restored in finally, so later steps and tests see the real version.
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
            // Deleting the cover folder forces the first GetCoverImagesAsync to download every
            // design.
            var coverRoot = PathUtil.GetCoverFolderPathRoot(ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId);
            if (Directory.Exists(coverRoot)) Directory.Delete(coverRoot, true);
            DesignDataAccessor.Instance.Load();
            Assert.True(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            var designs = InitialInfoDataAccessor.Instance.InitialInfo.CoverDesignCategoryList.SelectMany(c => c.DesignIdList).ToList();
            Assert.All(designs, d => Assert.NotNull(d.GetImage()));

            // 次の起動：チェックサムが同じでファイルがあれば取り直さず、変わったものだけ取り直す
            designs.ForEach(d => File.WriteAllBytes(d.FilePath, new byte[] { 1 }));
            designs[1].CheckSum += "x";
            Assert.True(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            Assert.Equal(1, new FileInfo(designs[0].FilePath).Length);
            Assert.NotEqual(1, new FileInfo(designs[1].FilePath).Length);
            // 取り直しに失敗したものは、チェックサムを記録せず次の起動で取り直す
            designs[0].CheckSum += "x";
            try
            {
                ApplicationSettingsAccessor.Instance.Settings.SystemInfo.BaseUrl = "http://localhost:1";
                Assert.False(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            }
            finally
            {
                ApplicationSettingsAccessor.Instance.Load();
            }
            Assert.True(await Step<Task<bool>>(splash, "GetCoverImagesAsync"));
            Assert.NotEqual(1, new FileInfo(designs[0].FilePath).Length);
            // 画像の読み込みはバックグラウンドで進むので、ファイルを書き換え終えてから始める
            Assert.True(Step<bool>(splash, "StartLoadImage"));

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
            // Only the successful entry is asserted to be written to its target path.
            Assert.True(File.Exists(Path.Combine(folder, "banner.png")));
        }

        [Fact]
        public async Task AutoLayout_AlbumIdProductInfoThumbnailsAnalysisLayoutIOResult()
        {
            var album = await CreateAlbumAsync();
            Assert.Equal(mSettings.ApplicationId, album.ApplicationId);
            // AlbumCreater の AlbumInfo.xml を Web 復元(PhotoBookPage)が読む
            var saved = AlbumDataAccessor.Instance.LoadAlbum(album.AlbumId);
            // The tuple checks album id, product id and photo count (3) in one assertion.
            Assert.Equal((album.AlbumId, "HC_A4_24", 3), (saved.AlbumId, saved.Product.ProductId, saved.PhotoMetaDataList.Count));

            // AllCompleted must have fired by the time ThumbnailUploadAsync returns.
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
                // All three uploaded photos must report Requirement true and RequirementTh false.
                Assert.Equal(3, check.CheckResultList.Count(c => !c.RequirementTh && c.Requirement));
            }

            using (var analysis = new SingleAnalysisStatusWatcher())
            using (var layout = new AutoLayoutStatusWatcher())
            {
                // TaskCompletionSource turns the watcher's completion event into a task that
                // Within can await with a timeout. TrySetResult tolerates the event firing more
                // than once.
                var analysed = new TaskCompletionSource<bool>();
                analysis.SingleAnalysisComplete += () => analysed.TrySetResult(true);
                analysis.StartPollingAsync(album.AlbumId);
                await Within(analysed.Task);

                var laidOut = new TaskCompletionSource<List<PhotoIdItem>>();
                layout.AutoLayoutComplete += list => laidOut.TrySetResult(list);
                // The layout request must return 0 before polling starts for the same album.
                Assert.Equal(0, await WebApiController.Instance.AutoLayoutAsync(album, null));
                layout.StartPollingAsync(album);
                var photoIdList = await Within(laidOut.Task);
                // The layout result must hold the album's photos in their original order.
                Assert.Equal(album.PhotoMetaDataList.Select(m => m.PhotoId), photoIdList.Select(p => p.PhotoId));
            }
        }

        [Fact]
        public async Task AutoLayout_ThumbnailMissing_PhotoLeftOutAndAnalysisGoesOn()
        {
            var album = await CreateAlbumAsync();
            var missing = album.PhotoMetaDataList[1];
            // Only the second photo's thumbnail is removed, so the other two can still upload.
            File.Delete(missing.ThumbnailFilePath);
            using (var uploader = new ThumbnailUploader())
            {
                var completed = false;
                uploader.AllCompleted += () => completed = true;
                await uploader.ThumbnailUploadAsync(album.PhotoMetaDataList);
                Assert.True(completed);
            }
            // 作成中アルバムと AlbumInfo.xml から外れ、サーバーのアルバムからも消えるので解析が終わる
            Assert.DoesNotContain(missing, TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList);
            // The three created photos minus the one with no thumbnail leave two in AlbumInfo.xml.
            Assert.Equal(2, AlbumDataAccessor.Instance.LoadAlbum(album.AlbumId).PhotoMetaDataList.Count);
            using (var analysis = new SingleAnalysisStatusWatcher())
            {
                var analysed = new TaskCompletionSource<bool>();
                analysis.SingleAnalysisComplete += () => analysed.TrySetResult(true);
                analysis.StartPollingAsync(album.AlbumId);
                await Within(analysed.Task);
            }
        }

        [Fact]
        public async Task AutoLayout_NoServiceForTheUploadCheck_KeepsThePhotosAndReportsAnError()
        {
            var album = await CreateAlbumAsync();
            var error = 0;
            try
            {
                // Only the upload runs against the unreachable URL. The uploader must report -1
                // through OnError, and settings are reloaded before checking that no photo was
                // dropped from either the edit album or AlbumInfo.xml.
                ApplicationSettingsAccessor.Instance.Settings.SystemInfo.BaseUrl = "http://localhost:1";
                using (var uploader = new ThumbnailUploader())
                {
                    uploader.OnError += result => error = result;
                    await uploader.ThumbnailUploadAsync(album.PhotoMetaDataList);
                }
            }
            finally
            {
                ApplicationSettingsAccessor.Instance.Load();
            }
            Assert.Equal(-1, error);
            Assert.Equal(3, TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList.Count);
            Assert.Equal(3, AlbumDataAccessor.Instance.LoadAlbum(album.AlbumId).PhotoMetaDataList.Count);
        }

        [Fact]
        public async Task AddPhoto_MetaThumbnailAnalysis_PhotoJoinsLayout()
        {
            // AddPhotoController.Start と同じく追加分だけをメタ情報送信・アップロード・解析する
            var album = await CreateAlbumAsync();
            // Numbered 4 so its ids do not clash with P1 to P3, and its files go into the same
            // folder as the album's originals. It is added to both lists, and the added list alone
            // drives the upload and analysis below.
            var added = NewPhoto(album.ApplicationId, 4, Path.GetDirectoryName(album.PhotoMetaDataList[0].OriginalFilePath));
            album.AddPhotoMetaDataList = new List<PhotoMetaData> { added };
            album.PhotoMetaDataList.Add(added);
            Assert.True(await WebApiController.Instance.PostAddPhotoMetaAsync(album));
            using (var uploader = new ThumbnailUploader())
            using (var analysis = new SingleAnalysisStatusWatcher())
            {
                var completed = false;
                uploader.AllCompleted += () => completed = true;
                await uploader.ThumbnailUploadAsync(album.AddPhotoMetaDataList);
                Assert.True(completed);

                var analysed = new TaskCompletionSource<bool>();
                analysis.SingleAnalysisComplete += () => analysed.TrySetResult(true);
                // Analysis is polled only for the device ids of the added photos.
                analysis.StartPollingAsync(album.AddPhotoMetaDataList.Select(m => m.DevicePhotoId).ToList());
                await Within(analysed.Task);
            }
            Assert.Equal(0, await WebApiController.Instance.AutoLayoutAsync(album, null));
            using (var accessor = new WebApiAccessor())
            {
                // The layout result fetched afterward must include the added photo's id.
                Assert.Contains(added.PhotoId, (await accessor.GetIOResultAsync(album)).PhotoIdList.Select(p => p.PhotoId));
            }
        }

        [Fact]
        public void NewAlbum_FrameLimitsFollowThemeAndService()
        {
            // 写真選択ダイアログ・期間選択の枚数上限と必要枚数は初期情報のテーマ・サービスから決まる
            using (var accessor = new WebApiAccessor())
            {
                // The limits below are read from this initial info, so it has to be set first.
                Assert.True(InitialInfoDataAccessor.Instance.SetData(accessor.GetInitialInfo().InitialInfo));
            }
            var temp = TempAlbumInfoAccessor.Instance;
            temp.UpdateAlbum(new AlbumInfo { ThemeId = "1", Product = new ProductInfo { ServiceId = "HC_A5", PageNumber = 24, MinFrame = 20 } });
            // For theme 1 with 24 pages, the required count is MinFrame (20), the maximum is 4 *
            // 22 / 2 = 44 and the border is 3 * 22 / 2 = 33.
            Assert.Equal((20, 4 * 22 / 2, 3 * 22 / 2), (temp.GetRequiredFrameNum(), temp.GetMaxFrameNum(), temp.GetBorderFrameNum()));
            temp.CurrentEditAlbum.ThemeId = "unknown";
            // A theme missing from the initial info gives 0 for both the maximum and the border.
            Assert.Equal((0, 0), (temp.GetMaxFrameNum(), temp.GetBorderFrameNum()));
        }

        [Fact]
        public async Task Order_OriginalsUploadedCompositionUnpaidCartDeleted()
        {
            var album = await CreateAlbumAsync();
            // Every photo of the album is marked for original upload.
            album.OriginalPhotoIdList = album.PhotoMetaDataList.Select(m => new PhotoIdItem { PhotoId = m.PhotoId }).ToList();

            // /uploadoriginalphotonow（AlbumController.UploadAsync）と同じく SharePhotoHelper で上げる
            var share = new SharePhotoHelper();
            var shared = new TaskCompletionSource<bool>();
            // An empty save id counts as success here, matching the empty id passed to Start. Any
            // error settles the task as false.
            share.AllCompleted += saveId => shared.TrySetResult(saveId == "");
            share.OnError += funcResult => shared.TrySetResult(false);
            share.Start(album, "");
            Assert.True(await Within(shared.Task));

            // 注文時（UploadPhotoController.Start）は編集中アルバムの CheckUploadedOriginal が残りを決める：
            // 送れない元画像はサービスが求め続け、3回で 10002、直せば全件完了
            TempAlbumInfoAccessor.Instance.UpdateAlbum(album);
            var original = album.PhotoMetaDataList[0].OriginalFilePath;
            // An empty file cannot be sent. The same uploader is reused for the second run, which
            // works because UploadOriginalsAsync detaches its handlers after each run.
            File.WriteAllBytes(original, new byte[0]);
            using (var uploader = new PhotoUploader())
            {
                Assert.Equal(10002, await UploadOriginalsAsync(uploader, album));
                // Restores the bytes NewPhoto wrote, so the retry can send the file.
                File.WriteAllBytes(original, new byte[] { 0xFF, 0xD8, 2 });
                Assert.Equal(0, await UploadOriginalsAsync(uploader, album));
            }

            using (var accessor = new WebApiAccessor())
            {
                // A new user for each run, so the cart and purchase list start empty.
                var login = Login(accessor);
                album.PrintImageIdList = new List<PrintImageIdItem> { new PrintImageIdItem { PrintImageId = "1" } };
                Assert.True(await WebApiController.Instance.CompositionTaskAsync(album));
                // Confirming these ids gives false. Deleting the cart then returns 0, and the
                // purchase list stays empty.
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
                // The login is also kept in settings for the helper calls below, which take no
                // login argument.
                var login = mSettings.UserInfo.Login = Login(accessor);
                // The local save is tied to a new album id issued by the service.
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
                // Data checked by its owner carries no special status.
                Assert.Equal(SaveResponseStatus.None, check.Status);

                // AlbumController.CopyAsync と同じく新しいアルバムIDでコピーする
                data.NewAlbumId = (await accessor.GetAlbumIdAsync()).AlbumId;
                var copy = await AlbumUserCheckHelper.CallSaveDataCopy(data);
                Assert.True(copy.CheckResponse() && copy.CopyResult);
                // The copy's save id is what gets shared.
                Assert.True((await AlbumUserCheckHelper.CallSaveDataShare(copy.SaveId)).ShareResult);

                // After the original is deleted, only the copy remains, and it is marked as
                // shared.
                var removed = await AlbumUserCheckHelper.CallSaveDataDelete(data);
                Assert.True(removed.FuncResult == 0 && removed.RemoveResult);
                var left = Assert.Single((await accessor.GetSaveDataListAsync(login)).SaveDataList);
                Assert.Equal(copy.SaveId, left.SaveId);
                Assert.True(left.Share);
                // 消えた保存データ(NoSaveData)の確認は打ち切られる
                Assert.Equal(SaveResponseStatus.NoSaveData, (await accessor.GetSaveDataCheckAsync(data)).Status);
                // The helper returns null rather than a response for data that no longer exists.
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
                // The owner saves under a new account, so another user can be tested against the
                // same save id.
                var saved = await accessor.PostSaveDataAsync(mSettings, owner, false);

                // 認められないトークンはセッション切れ(AlbumUserCheckHelper の FUNCRESULT_LOGOUT)
                var expired = await accessor.GetSaveDataCheckAsync(new BookDataBase { Token = "expired", SaveId = saved.SaveId });
                Assert.Equal(WebApiAccessor.RESULT_SESSION_TIMEOUT, expired.FuncResult);
                // Saving with no login at all reports the same session timeout.
                Assert.Equal(WebApiAccessor.RESULT_SESSION_TIMEOUT, (await accessor.PostSaveDataAsync(mSettings, null, false)).FuncResult);

                var other = Login(accessor);
                // Another user's check succeeds as a call (FuncResult 0) but reports the data as
                // belonging to someone else.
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
            // After a temp save, the local data flag is false and its file is gone, while the
            // album id stays and a save id is recorded.
            Assert.False(mSettings.HasLocalSaveData || File.Exists(UserSettingsAccessor.Instance.GetTempSaveDataFilePath()));
            Assert.Equal("album", mSettings.AlbumId);
            var saveId = mSettings.SaveId;

            // 本棚の一時保存データ(BookshelfController.UpdateTempDataAsync)は期限内
            var temp = await TempSaveDataHelper.GetTempSaveDataAsync();
            // The shelf entry carries the same save id, album id and title as the local save.
            Assert.Equal(new[] { saveId, "album", "夏の旅行" }, new[] { temp.SaveId, temp.AlbumId, temp.Title });
            Assert.False(mSettings.CheckLocalSaveExpireDate(DateTimeUtil.ConvertStrToDateTime(temp.ExpireDate).Value));

            // 一時保存の削除(EditAlbumItemControl.TempDeleteButton_Click)
            Assert.True(await TempSaveDataHelper.CallDeleteTempSaveApiAsync());
            Assert.Null(await TempSaveDataHelper.GetTempSaveDataAsync());
            // Deleting the temp save also clears the save id from settings.
            Assert.Null(mSettings.SaveId);

            // ログイン時(LoginDialog -> AlbumController.ConvertSaveDataAsync)、一時保存が無ければ NoSaveData、
            // あれば会員の保存データに変わる
            using (var accessor = new WebApiAccessor())
            {
                mSettings.UserInfo.Login = Login(accessor);
                // Nothing is temp-saved at this point, so the conversion reports NoSaveData.
                var none = await AlbumUserCheckHelper.CallSaveDataConvert();
                Assert.False(none.ConvertResult);
                Assert.Equal(SaveResponseStatus.NoSaveData, none.Status);

                // A new local save is temp-saved again, so there is something to convert.
                SetLocalSaveData("album");
                await TempSaveDataHelper.SaveTempDataAsync();
                var converted = await AlbumUserCheckHelper.CallSaveDataConvert();
                Assert.True(converted.FuncResult == 0 && converted.ConvertResult);
                // The converted save id replaces the one in settings and becomes the user's only
                // saved data. The temp save is gone afterward.
                Assert.Equal(converted.SaveId, mSettings.SaveId);
                Assert.Equal(converted.SaveId, Assert.Single((await accessor.GetSaveDataListAsync(mSettings.UserInfo.Login)).SaveDataList).SaveId);
                Assert.Null(await TempSaveDataHelper.GetTempSaveDataAsync());
            }
        }

        [Fact]
        public void Login_AuthorizesMailAndPasswordOrStoreCookies_LogoutClearsToken()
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

                // An empty password still gives a valid response, just not an authorized one.
                response = accessor.PostLogin("user@example.com", "");
                Assert.True(response.CheckResponse());
                Assert.False(response.Authorized);

                // 提携先(RetailerId != 0)は隠しログイン窓のクッキーで OCAPI 認証する
                Assert.True(accessor.PostLoginOCAPI("dwsid", "dwsecuretoken").Authorized);
                // Null cookie values are not authorized.
                Assert.False(accessor.PostLoginOCAPI(null, null).Authorized);
            }
        }

        [Fact]
        public async Task SendDeviceInfo_ZipsSettingsAlbumAndLogFiles_ReturnsFileName()
        {
            // App.Initialize と同じくロガーを作業フォルダへ向け、プログラムが書く各ファイルを作る
            var logSettings = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.LogSettings;
            // The log path is turned into the app's log folder path before the logger is pointed
            // at it, so the day's log file lands where the file list looks.
            logSettings.LogPath = PathUtil.GetLogFolderPath(logSettings.LogPath);
            YALog.AppLog.Instance.SetLogSettings(logSettings);
            YALog.AppLog.Instance.Info("端末情報送信");
            SetLocalSaveData("album");
            UserSettingsAccessor.Instance.Save();
            UserSettingsAccessor.Instance.SaveTempSaveData();
            // A unique album id starting with S, so the album folder is new and can be deleted in
            // finally.
            var albumId = "S" + Guid.NewGuid().ToString("N");
            TempAlbumInfoAccessor.Instance.UpdateAlbum(new AlbumInfo(mSettings.ApplicationId, albumId));
            TempAlbumInfoAccessor.Instance.SaveAlbum();
            try
            {
                // 確認ダイアログ（WPF）の後に SendInfoHelper.PostSendDeviceInfoFile が集めるファイル
                var paths = (List<string>)typeof(SendInfoHelper).GetMethod("GetSendFilePathList", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                using (var zip = new ZipArchive(new MemoryStream(FileConverter.CreateZipBytes(paths))))
                {
                    var names = zip.Entries.Select(e => e.Name).ToList();
                    // Subset requires all five expected names to appear among the entries. The log
                    // file name carries today's date in yyyyMMdd form.
                    Assert.Subset(new HashSet<string>(names), new HashSet<string> { "TempAlbumInfo.xml", "UserSettings.xml", "TempSaveData.xml", "AlbumInfo.xml", "YAHomeWindows_" + DateTime.Now.ToString("yyyyMMdd") + ".txt" });
                }
                using (var accessor = new WebApiAccessor())
                {
                    var response = await accessor.SendDeviceInfoFileAsync(paths, "V5");
                    Assert.True(response.CheckResponse());
                    // The service answers with the name of the stored zip.
                    Assert.EndsWith(".zip", response.FileName);
                }
            }
            finally
            {
                // Removes the user settings and the album folder created above, even when an
                // assertion fails.
                UserSettingsAccessor.Instance.Delete();
                Directory.Delete(PathUtil.GetAlbumFolderPath(albumId), true);
            }
        }

        [Fact]
        public async Task UnknownAlbumOrNoService_GiveTheFailureCallersCheck()
        {
            // The service does not know this album, so registration and add-photo calls return
            // false and layout returns a non-zero code.
            var unknown = new AlbumInfo(mSettings.ApplicationId, "unknown") { Product = new ProductInfo(), PhotoMetaDataList = new List<PhotoMetaData>() };
            Assert.False(await WebApiController.Instance.PostProductInfoAsync(unknown));
            unknown.AddPhotoMetaDataList = unknown.PhotoMetaDataList;
            Assert.False(await WebApiController.Instance.PostAddPhotoMetaAsync(unknown));
            Assert.NotEqual(0, await WebApiController.Instance.AutoLayoutAsync(unknown, null));

            var asked = 0;
            // Answers false (cancel) on its first call and throws on any later one, so a second
            // retry fails the test. asked counts the calls.
            TempSaveDataHelper.RetryDialogEventHandler dialog = () => asked++ == 0 ? false : throw new InvalidOperationException("キャンセル後も再試行した");
            try
            {
                ApplicationSettingsAccessor.Instance.Settings.SystemInfo.BaseUrl = "http://localhost:1";
                // With the service unreachable, album info comes back null.
                Assert.Null(await WebApiController.Instance.GetAlbumInfoAsync());
                using (var accessor = new WebApiAccessor())
                {
                    Assert.False(accessor.GetVersionInfo().CheckResponse());
                    // Connection failures come back as response values rather than exceptions: a
                    // failed response check, and RESULT_NOT_CONNECTED.
                    Assert.Equal(WebApiAccessor.RESULT_NOT_CONNECTED, (await accessor.GetSaveDataCheckAsync(new BookDataBase())).FuncResult);
                }

                // 一時保存の再試行ダイアログで「キャンセル」すると、もう一度は試さず Fail で終わる
                TempSaveDataHelper.OnRetryDialog += dialog;
                SetLocalSaveData("album");
                // Fail is returned after exactly one dialog call.
                Assert.Equal(SaveResponseStatus.Fail, await TempSaveDataHelper.SaveTempDataAsync());
                Assert.Equal(1, asked);
            }
            finally
            {
                // OnRetryDialog is static, so the handler is detached before later tests run, and
                // settings are reloaded to undo the unreachable URL.
                TempSaveDataHelper.OnRetryDialog -= dialog;
                ApplicationSettingsAccessor.Instance.Load();
            }
        }

        /// <summary>
        /// 作成画面が作成中アルバムに商品と写真3枚を書いた後、AutoLayoutController.Start と同じく
        /// アルバムIDを受け取り AlbumCreater で作成して製品登録する
        /// </summary>
        private async Task<AlbumInfo> CreateAlbumAsync()
        {
            var folder = CreateFolder();
            var appId = mSettings.ApplicationId;
            TempAlbumInfoAccessor.Instance.UpdateAlbum(new AlbumInfo
            {
                Product = new ProductInfo { ProductId = "HC_A4_24", ServiceId = "HC_A4", PageNumber = 24 },
                PhotoMetaDataList = Enumerable.Range(1, 3).Select(i => NewPhoto(appId, i, folder)).ToList(),
            });
            // The service issues the album id. AlbumCreater builds the album from the edit album
            // written just above: product HC_A4_24 with three photos.
            var info = await WebApiController.Instance.GetAlbumInfoAsync();
            var album = AlbumCreater.CreateNewAlbum(info.ApplicationId, info.AlbumId);
            Assert.True(await WebApiController.Instance.PostProductInfoAsync(album));
            return album;
        }

        /// <summary>
        /// 写真(サムネイルと原本のファイル付き)のメタ情報
        /// </summary>
        private static PhotoMetaData NewPhoto(string appId, int i, string folder)
        {
            // Ids follow the number, for example P2 and <appId>_P2.
            var meta = new PhotoMetaData
            {
                DevicePhotoId = "P" + i,
                PhotoId = appId + "_P" + i,
                Width = 400,
                Height = 300,
                ThumbnailFilePath = Path.Combine(folder, i + "_thumb.jpg"),
                OriginalFilePath = Path.Combine(folder, i + ".jpg"),
            };
            // Both files are three bytes long. Only the last byte differs (1 for the thumbnail, 2
            // for the original), so the two files never have equal content.
            File.WriteAllBytes(meta.ThumbnailFilePath, new byte[] { 0xFF, 0xD8, 1 });
            File.WriteAllBytes(meta.OriginalFilePath, new byte[] { 0xFF, 0xD8, 2 });
            return meta;
        }

        /// <summary>
        /// UploadPhotoController.Start と同じく元画像を上げ、完了(0)かエラーの値を返す
        /// </summary>
        private static async Task<int> UploadOriginalsAsync(PhotoUploader uploader, AlbumInfo album)
        {
            // The task is settled by completion (0) or by the first error. PhotoUploadAsync itself
            // must return false; the outcome comes from the events.
            var result = new TaskCompletionSource<int>();
            UploaderBase.AllCompletedEventHandler completed = () => result.TrySetResult(0);
            UploaderBase.ErrorHandler error = funcResult => result.TrySetResult(funcResult);
            uploader.AllCompleted += completed;
            uploader.OnError += error;
            Assert.False(await uploader.PhotoUploadAsync(album, false));
            var funcResult = await Within(result.Task);
            // Detaching lets the same uploader run again without touching a source that is already
            // set.
            uploader.AllCompleted -= completed;
            uploader.OnError -= error;
            return funcResult;
        }

        private void SetLocalSaveData(string albumId)
        {
            // Fills the settings fields of a local save: a fixed product and title, a minimal JSON
            // body, and no server save id yet.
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
            // A random address gives a new user on every call. Only name, login time and token are
            // copied into the login info.
            var response = accessor.PostLogin(Guid.NewGuid().ToString("N") + "@example.com", "password");
            return new LoginInfo { UserName = response.UserName, LoginTime = response.LoginTime, Token = response.Token };
        }

        private static T Step<T>(SplashController splash, string name)
        {
            // Invokes a private instance step with no arguments and casts the result. Async steps
            // are read as Task<bool>.
            return (T)typeof(SplashController).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(splash, null);
        }

        private static string CreateFolder()
        {
            // A unique folder under the temp path, so tests never share photo or image files.
            var folder = Path.Combine(Path.GetTempPath(), "webapi_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            // Fails unless the task ends within 30000 ms (30 s). Same checks that WhenAny returned
            // the task rather than the delay, and awaiting the task again passes on its result or
            // exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(30000)));
            return await task;
        }
    }
}
