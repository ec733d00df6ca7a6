/*
 * Wraps the calls to the album service behind one HttpClient per instance. Each public method
 * picks a GET or POST address and may pass a delegate that builds the body. Every request ends up
 * in SendAsync, which sends, retries on failure and hands the bytes to a reader. RequestAsync
 * turns the outcome into a response object, RequestSaveDataAsync also stores the outcome code on
 * it, and the synchronous methods block on the same tasks through Wait. Construction and every
 * request read the shared application and user settings, so both must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using YALog;
using YAHomeWindows.Helper;
using YAHomeWindows.Helper.Converter;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// アルバムサービスのWeb APIアクセスクラス
    /// </summary>
    /// <remarks>
    /// Addresses come from WebApiUrlBuilder, answers are JSON read into the Model.Response classes.
    /// A request that gets no answer leaves Result at -1; the save data answers carry the
    /// communication result in FuncResult instead.
    /// </remarks>
    public class WebApiAccessor : IDisposable
    {
        #region 定数
        /// <summary>通信結果：成功</summary>
        public const int RESULT_SUCCESS = 0;
        /// <summary>通信結果：未接続</summary>
        public const int RESULT_NOT_CONNECTED = -1;
        /// <summary>通信結果：セッション切れ(トークンが認められない)</summary>
        public const int RESULT_SESSION_TIMEOUT = 3;
        #endregion

        #region メンバ変数
        /// <summary>HTTPクライアント</summary>
        private HttpClient mClient;
        /// <summary>通信リトライ設定</summary>
        private readonly RetrySettings mRetrySettings;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WebApiAccessor()
        {
            // Reading this needs ApplicationSettingsAccessor.Load to have run first, or the chain
            // throws a NullReferenceException.
            mRetrySettings = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.HttpCommSettings.RetrySettings;
            // The proxy and timeout are fixed when this client is created; later changes to the
            // settings do not reach it.
            mClient = CreateHttpClient();
        }
        #endregion

        /// <summary>
        /// リソースの開放
        /// </summary>
        public void Dispose()
        {
            // Setting the field to null makes a second Dispose do nothing. A request sent after
            // this fails inside SendAsync's try block, is retried like any other error and ends as
            // not connected.
            if (mClient != null)
            {
                mClient.Dispose();
                mClient = null;
            }
        }

        #region 起動時
        /// <summary>
        /// バージョン情報取得
        /// </summary>
        public VersionInfoResponse GetVersionInfo()
        {
            // Wait blocks the caller for the whole retry cycle. With RetryCount 2, TimeoutSec 30
            // and RetryIntervalSec 5 that can be up to 3 × 30 + 2 × 5 = 100 seconds.
            return Wait(RequestAsync<VersionInfoResponse>(GetUrl(GetWebApiType.VersionInformation, RetailerId)));
        }

        /// <summary>
        /// 端末固有ID取得
        /// </summary>
        public ApplicationIdResponse GetApplicationId()
        {
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            // OSType comes from the application settings, not from the running system, and is
            // placed after RetailerId in the URL arguments.
            return Wait(RequestAsync<ApplicationIdResponse>(GetUrl(GetWebApiType.ApplicationId, RetailerId, systemInfo.OSType)));
        }

        /// <summary>
        /// 初期情報取得
        /// </summary>
        public InitialInfoResponse GetInitialInfo()
        {
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            return Wait(RequestAsync<InitialInfoResponse>(GetUrl(GetWebApiType.InitialInformation, RetailerId, systemInfo.LanguageId)));
        }

        /// <summary>
        /// 表紙サムネイル画像を並列で取得し、各保存パスに書き込む
        /// </summary>
        /// <param name="itemList">問い合わせ情報リスト</param>
        /// <param name="parallelNumber">並列数</param>
        /// <returns>問い合わせ情報と同じ順の結果</returns>
        public async Task<HalfCoverThumbnailResponse[]> GetHalfCoverThumbnailParallelAsync(List<HalfCoverThumbnailItem> itemList, int parallelNumber)
        {
            // Math.Max means a parallelNumber of 0 or less still allows one request at a time.
            // With 10 items and parallelNumber 3, at most 3 items are in progress at once.
            using (var semaphore = new SemaphoreSlim(Math.Max(1, parallelNumber)))
            {
                // Task.WhenAll returns the results in itemList order, whatever order they finish
                // in. The semaphore is disposed only after every task has released it, because the
                // await sits inside the using block.
                return await Task.WhenAll(itemList.Select(async item =>
                {
                    // Items that skip the download also take a slot, so the limit counts items
                    // rather than only requests.
                    await semaphore.WaitAsync().ConfigureAwait(false);
                    try
                    {
                        // Result starts as success, so an item that needs no download reports 0
                        // without any request being sent.
                        var response = new HalfCoverThumbnailResponse() { Result = RESULT_SUCCESS };
                        // 取得済みでチェックサムが一致する表紙は取り直さない
                        if (item.IsRewrite)
                        {
                            // The identity reader returns the raw response bytes without parsing
                            // them, since the answer is an image rather than JSON.
                            var result = await SendAsync(GetUrl(GetWebApiType.HalfCoverThumbnail, RetailerId, item.CoverCategoryId, item.DesignId), null, data => data).ConfigureAwait(false);
                            if (result.Item1 == RESULT_SUCCESS)
                            {
                                // The file is written only on success. An exception from
                                // WriteAllBytes is not caught here and faults the whole returned
                                // task.
                                File.WriteAllBytes(item.StoragePath, result.Item2);
                            }
                            // A failed download carries the SendAsync code, -1 or 3, and any file
                            // already at the storage path is left as it was.
                            response.Result = result.Item1;
                        }
                        return response;
                    }
                    finally
                    {
                        // Releasing in finally frees the slot even when the request or the write
                        // throws.
                        semaphore.Release();
                    }
                })).ConfigureAwait(false);
            }
        }
        #endregion

        #region アルバム作成・自動レイアウト
        /// <summary>
        /// アルバムID取得
        /// </summary>
        public Task<AlbumIdResponse> GetAlbumIdAsync()
        {
            return RequestAsync<AlbumIdResponse>(GetUrl(GetWebApiType.AlbumId, ApplicationId));
        }

        /// <summary>
        /// 製品登録(アルバムの写真のメタ情報を含む)
        /// </summary>
        /// <returns>結果(0:成功)</returns>
        public async Task<int> PostProductInfoAsync(AlbumInfo album)
        {
            // The lambda runs only inside SendAsync, once per attempt, so the body shows the album
            // as it is when sent, and the photo meta conversion is repeated on each retry.
            var response = await RequestAsync<WebApiResponseBase>(PostUrl(PostWebApiType.ProductInfo), () => new
            {
                RetailerId,
                album.ApplicationId,
                album.AlbumId,
                album.ThemeId,
                album.DesignCategoryId,
                album.DesignId,
                album.Title,
                album.AutoSelectMode,
                album.MaxFrameCountInPage,
                ProductInfo = album.Product,
                PhotoMetaList = DataConverter.ToAddPhotoMetaDataList(album.PhotoMetaDataList),
            }).ConfigureAwait(false);
            return response.Result;
        }

        /// <summary>
        /// 追加写真のメタ情報登録
        /// </summary>
        /// <returns>結果(0:成功)</returns>
        public async Task<int> PostAddPhotoMetaAsync(AlbumInfo album)
        {
            var response = await RequestAsync<WebApiResponseBase>(PostUrl(PostWebApiType.AddPhotoMeta), () => new
            {
                RetailerId,
                album.ApplicationId,
                album.AlbumId,
                PhotoMetaList = DataConverter.ToAddPhotoMetaDataList(album.AddPhotoMetaDataList),
            }).ConfigureAwait(false);
            return response.Result;
        }

        /// <summary>
        /// サムネイル画像アップロード
        /// </summary>
        /// <returns>結果(0:成功)</returns>
        public int UploadThumbnailImage(PhotoMetaData photoMetaData)
        {
            // CreatePhotoBody runs inside the retry loop, so the thumbnail file is read again on
            // every attempt. The trailing Result is the response's field, because Wait has already
            // unwrapped the task.
            return Wait(RequestAsync<WebApiResponseBase>(PostUrl(PostWebApiType.PhotoThumbnail), () => CreatePhotoBody(photoMetaData, photoMetaData.ThumbnailFilePath))).Result;
        }

        /// <summary>
        /// 写真のアップロード要否確認
        /// </summary>
        /// <param name="devicePhotoIdList">端末写真IDリスト</param>
        public CheckUploadedPhotoResponse CheckUploadedPhoto(List<string> devicePhotoIdList)
        {
            // The property names of the anonymous type become the JSON keys, so DevicePhotoIdList
            // = devicePhotoIdList sends the key DevicePhotoIdList.
            return Wait(RequestAsync<CheckUploadedPhotoResponse>(PostUrl(PostWebApiType.CheckUploadedPhoto), () => new { RetailerId, ApplicationId, DevicePhotoIdList = devicePhotoIdList }));
        }

        /// <summary>
        /// 写真データ削除
        /// </summary>
        /// <param name="devicePhotoIds">端末写真ID</param>
        public DeletePhotoDataResponse PostDeletePhotoData(string[] devicePhotoIds)
        {
            return Wait(RequestAsync<DeletePhotoDataResponse>(PostUrl(PostWebApiType.DeletePhotoData), () => new { RetailerId, ApplicationId, DevicePhotoIdList = devicePhotoIds }));
        }

        /// <summary>
        /// アルバムの写真の単体解析状態取得
        /// </summary>
        public Task<SingleAnalysisStatusResponse> GetSingleAnalysisStatusAsync(string albumId)
        {
            // The two overloads reach different endpoints: this one polls by album ID, the next
            // one by a list of device photo IDs.
            return RequestAsync<SingleAnalysisStatusResponse>(PostUrl(PostWebApiType.PollingAnalysisAlbumPhoto), () => new { RetailerId, ApplicationId, AlbumId = albumId });
        }

        /// <summary>
        /// 端末写真の単体解析状態取得
        /// </summary>
        public Task<SingleAnalysisStatusResponse> GetSingleAnalysisStatusAsync(List<string> devicePhotoIdList)
        {
            return RequestAsync<SingleAnalysisStatusResponse>(PostUrl(PostWebApiType.PollingAnalysisDevicePhoto), () => new { RetailerId, ApplicationId, DevicePhotoIdList = devicePhotoIdList });
        }

        /// <summary>
        /// 自動レイアウト要求
        /// </summary>
        /// <param name="login">ログイン情報(未ログインはnull)</param>
        public Task<AutoLayoutResponse> AutoLayoutAsync(AlbumInfo album, LoginInfo login)
        {
            // A null login sends an empty Token value, because GetUrl turns null into an empty
            // string before escaping it.
            return RequestAsync<AutoLayoutResponse>(GetUrl(GetWebApiType.AutoLayout, RetailerId, album.ApplicationId, album.AlbumId, login?.Token));
        }

        /// <summary>
        /// 自動レイアウト状態取得
        /// </summary>
        public Task<AutoLayoutStatusResponse> GetAutoLayoutStatusAsync(AlbumInfo album)
        {
            return RequestAsync<AutoLayoutStatusResponse>(GetUrl(GetWebApiType.PollingAutoLayout, RetailerId, album.AlbumId));
        }

        /// <summary>
        /// 自動レイアウトの写真IDの順番取得
        /// </summary>
        public Task<IOResultResponse> GetIOResultAsync(AlbumInfo album)
        {
            return RequestAsync<IOResultResponse>(PostUrl(PostWebApiType.IOResult), () => new { RetailerId, album.ApplicationId, album.AlbumId });
        }
        #endregion

        #region オリジナル写真・注文
        /// <summary>
        /// オリジナル画像アップロード
        /// </summary>
        public UploadPhotoResponse UploadPhoto(PhotoMetaData photoMetaData)
        {
            // This uses the same body builder as the thumbnail upload but with the original file,
            // so each retry reads the whole original file again and encodes it again.
            return Wait(RequestAsync<UploadPhotoResponse>(PostUrl(PostWebApiType.Photo), () => CreatePhotoBody(photoMetaData, photoMetaData.OriginalFilePath)));
        }

        /// <summary>
        /// オリジナル画像のアップロード状況確認
        /// </summary>
        public CheckUploadedOriginalResponse CheckUploadedOriginal(AlbumInfo album, LoginInfo login)
        {
            // Here the save ID comes first in the argument list; the order has to match the URL
            // layout WebApiUrlBuilder uses for this type.
            return Wait(RequestAsync<CheckUploadedOriginalResponse>(GetUrl(GetWebApiType.CheckUploadedOriginal, album.SaveId, album.AlbumId, album.ApplicationId, RetailerId, login?.Token)));
        }

        /// <summary>
        /// 共有するアルバムの写真のアップロード状況確認
        /// </summary>
        public CheckAlbumUploadedPhotoShareResponse CheckAlbumUploadedPhotoShare(BookDataBase bookData, LoginInfo login)
        {
            // login?.Token produces the key Token and sends a JSON null when nobody is logged in.
            return Wait(RequestAsync<CheckAlbumUploadedPhotoShareResponse>(PostUrl(PostWebApiType.CheckAlbumUploadedPhotoShare), () => new { RetailerId, ApplicationId, login?.Token, bookData.AlbumId, bookData.SaveId }));
        }

        /// <summary>
        /// 出力画像の合成要求
        /// </summary>
        /// <returns>結果(0:成功)</returns>
        public async Task<int> CompositionTaskAsync(AlbumInfo album)
        {
            // GetPrintImageIdList is called when the body is built, which happens once per
            // attempt.
            var response = await RequestAsync<WebApiResponseBase>(PostUrl(PostWebApiType.CompositionTask), () => new
            {
                RetailerId,
                album.ApplicationId,
                album.AlbumId,
                album.SaveId,
                PrintImageIdList = album.GetPrintImageIdList(),
            }).ConfigureAwait(false);
            return response.Result;
        }

        /// <summary>
        /// 注文確定
        /// </summary>
        public Task<OrderConfirmResponse> PostOrderConfirmAsync(string[] saveIds, LoginInfo login)
        {
            return RequestAsync<OrderConfirmResponse>(PostUrl(PostWebApiType.OrderConfirm), () => new { RetailerId, ApplicationId, login?.Token, SaveIdList = saveIds });
        }

        /// <summary>
        /// カート削除
        /// </summary>
        public Task<CartDeleteResponse> PostCartDeleteAsync()
        {
            return RequestAsync<CartDeleteResponse>(PostUrl(PostWebApiType.CartDelete), () => new { RetailerId, ApplicationId });
        }

        /// <summary>
        /// 注文済みアルバム一覧取得
        /// </summary>
        public Task<PurchaseDataListResponse> PostPurchasedListAsync(LoginInfo login)
        {
            return RequestAsync<PurchaseDataListResponse>(PostUrl(PostWebApiType.PurchasedList), () => new { RetailerId, ApplicationId, login?.Token });
        }
        #endregion

        #region ログイン・端末情報
        /// <summary>
        /// ログイン
        /// </summary>
        public LoginResponse PostLogin(string mailAddress, string password)
        {
            // The credentials travel only in the POST body and not in the URL, and the error log
            // writes only the URL path.
            return Wait(RequestAsync<LoginResponse>(PostUrl(PostWebApiType.Login), () => new { RetailerId, ApplicationId, MailAddress = mailAddress, Password = password }));
        }

        /// <summary>
        /// 提携先の認証情報でログイン
        /// </summary>
        public LoginResponse PostLoginOCAPI(string dwSid, string dwSecureToken)
        {
            return Wait(RequestAsync<LoginResponse>(PostUrl(PostWebApiType.LoginOCAPI), () => new { RetailerId, ApplicationId, DwSid = dwSid, DwSecureToken = dwSecureToken }));
        }

        /// <summary>
        /// 端末情報ファイル送信(ファイルをZIPにまとめて送る)
        /// </summary>
        public Task<SendDeviceInfoFileResponse> SendDeviceInfoFileAsync(List<string> filePathList, string retailerKey)
        {
            // CreateZipBytes runs inside the retry loop, so the archive is rebuilt from the listed
            // files on every attempt.
            return RequestAsync<SendDeviceInfoFileResponse>(PostUrl(PostWebApiType.DeviceInfoFile), () => new
            {
                RetailerId,
                ApplicationId,
                RetailerKey = retailerKey,
                FileData = FileConverter.CreateZipBytes(filePathList),
            });
        }
        #endregion

        #region 保存データ
        /// <summary>
        /// 保存データ一覧取得
        /// </summary>
        public Task<SaveDataListResponse> GetSaveDataListAsync(LoginInfo login)
        {
            return RequestAsync<SaveDataListResponse>(GetUrl(GetWebApiType.SaveDataList, RetailerId, ApplicationId, login?.Token));
        }

        /// <summary>
        /// 保存データ保存
        /// </summary>
        /// <param name="shared">共有データかどうか</param>
        public Task<SaveDataResponse> PostSaveDataAsync(UserSettings settings, LoginInfo login, bool shared)
        {
            // Because this goes through RequestSaveDataAsync, the returned object carries the
            // outcome in FuncResult even when the request failed.
            return RequestSaveDataAsync<SaveDataResponse>(PostUrl(PostWebApiType.SaveData), () => new
            {
                RetailerId,
                settings.ApplicationId,
                login?.Token,
                settings.AlbumId,
                settings.SaveId,
                settings.ProductId,
                Title = settings.SaveDataTitle,
                settings.CoverImageId,
                Share = shared,
                SaveData = settings.LocalSaveData,
            });
        }

        /// <summary>
        /// 一時保存データを保存データに変換
        /// </summary>
        public Task<SaveDataConvertFromTempDataResponse> PostSaveDataConvertFromTempDataAsync()
        {
            // Only the settings reference is captured here. ApplicationId, Token and SaveId are
            // read from it when the body is built, so changes made before sending are included.
            var settings = UserSettingsAccessor.Instance.Settings;
            return RequestSaveDataAsync<SaveDataConvertFromTempDataResponse>(PostUrl(PostWebApiType.SaveDataConvertFromTempData), () => new { RetailerId, settings.ApplicationId, settings.UserInfo.Login?.Token, settings.SaveId });
        }

        /// <summary>
        /// 保存データコピー
        /// </summary>
        public Task<SaveDataCopyResponse> GetSaveDataCopyAsync(BookDataBase bookData)
        {
            // bookData.Token is used rather than the current login, so the caller decides which
            // token is sent.
            return RequestSaveDataAsync<SaveDataCopyResponse>(GetUrl(GetWebApiType.SaveDataCopy, RetailerId, ApplicationId, bookData.Token, bookData.SaveId, bookData.AlbumId, bookData.NewAlbumId, bookData.Title));
        }

        /// <summary>
        /// 保存データ確認
        /// </summary>
        public Task<SaveDataCheckResponse> GetSaveDataCheckAsync(BookDataBase bookData)
        {
            return RequestSaveDataAsync<SaveDataCheckResponse>(GetUrl(GetWebApiType.SaveDataCheck, RetailerId, ApplicationId, bookData.Token, bookData.SaveId));
        }

        /// <summary>
        /// 保存データ削除
        /// </summary>
        public Task<SaveDataListRemoveResponse> PostSaveDataListRemoveAsync(BookDataBase bookData)
        {
            return RequestSaveDataAsync<SaveDataListRemoveResponse>(PostUrl(PostWebApiType.SaveDataListRemove), () => new { RetailerId, ApplicationId, bookData.Token, bookData.SaveId });
        }

        /// <summary>
        /// 保存データ共有
        /// </summary>
        public Task<SaveDataShareResponse> GetSaveDataShareAsync(LoginInfo login, string saveId)
        {
            return RequestSaveDataAsync<SaveDataShareResponse>(GetUrl(GetWebApiType.SaveDataShare, RetailerId, ApplicationId, login?.Token, saveId));
        }

        /// <summary>
        /// 一時保存データ保存
        /// </summary>
        public Task<SaveDataResponse> PostTempSaveDataAsync(UserSettings settings)
        {
            // Unlike PostSaveDataAsync, this body carries no Token and no Share value.
            return RequestSaveDataAsync<SaveDataResponse>(PostUrl(PostWebApiType.TemporarilySaveData), () => new
            {
                RetailerId,
                settings.ApplicationId,
                settings.AlbumId,
                settings.SaveId,
                settings.ProductId,
                Title = settings.SaveDataTitle,
                settings.CoverImageId,
                SaveData = settings.LocalSaveData,
            });
        }

        /// <summary>
        /// 一時保存データ取得
        /// </summary>
        public Task<TemporarilySaveDataTopResponse> GetTempSaveDataAsync()
        {
            // This method uses RequestAsync, so unlike its neighbours its answer gets no
            // FuncResult. ApplicationId comes before RetailerId in its URL arguments.
            return RequestAsync<TemporarilySaveDataTopResponse>(GetUrl(GetWebApiType.TemporarilySaveDataTop, ApplicationId, RetailerId));
        }

        /// <summary>
        /// 一時保存データ削除
        /// </summary>
        public Task<SaveDataListRemoveResponse> PostTempSaveDataRemoveAsync(BookDataBase bookData)
        {
            return RequestSaveDataAsync<SaveDataListRemoveResponse>(PostUrl(PostWebApiType.TemporarilySaveDataRemove), () => new { RetailerId, ApplicationId, bookData.SaveId });
        }
        #endregion

        #region 内部処理
        /// <summary>事業者ID</summary>
        private static string RetailerId => ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId;

        /// <summary>端末固有ID</summary>
        private static string ApplicationId => UserSettingsAccessor.Instance.Settings.ApplicationId;

        /// <summary>
        /// HTTPクライアント作成(プロキシ、タイムアウト、接続数は設定ファイルに従う)
        /// </summary>
        internal static HttpClient CreateHttpClient()
        {
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            // ServicePointManager.DefaultConnectionLimit is a process-wide static value, and it is
            // set again each time a client is created.
            ServicePointManager.DefaultConnectionLimit = systemInfo.DefaultConnectionLimit;

            // Comparing with true keeps the proxy off unless the setting is exactly true.
            var handler = new HttpClientHandler() { UseProxy = systemInfo.ProxyConfig.UseProxy == true };
            if (handler.UseProxy)
            {
                // Host and port are joined with a colon, so proxy and 8080 give proxy:8080.
                handler.Proxy = new WebProxy(systemInfo.ProxyConfig.Host + ":" + systemInfo.ProxyConfig.Port);
            }
            // The timeout applies to each attempt on its own, not to the whole retry cycle.
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(systemInfo.HttpCommSettings.RetrySettings.TimeoutSec) };
        }

        /// <summary>
        /// GET要求URL作成(クエリの値はエスケープする)
        /// </summary>
        private static string GetUrl(GetWebApiType type, params string[] args)
        {
            // Each argument is escaped on its own, and null becomes an empty string, so a b&c
            // turns into a%20b%26c. The cast to object matches the builder's object array.
            return WebApiUrlBuilder.GetRequestUrl(type, args.Select(arg => (object)Uri.EscapeDataString(arg ?? string.Empty)).ToArray());
        }

        /// <summary>
        /// POST要求URL作成
        /// </summary>
        private static string PostUrl(PostWebApiType type)
        {
            return WebApiUrlBuilder.PostRequestUrl(type);
        }

        /// <summary>
        /// 写真アップロードの本文作成(メタ情報とファイルの内容)
        /// </summary>
        private static JObject CreatePhotoBody(PhotoMetaData photoMetaData, string filePath)
        {
            // Every serialized property of the metadata goes into the body first, and the fixed
            // IDs set below replace any properties with the same names.
            var body = JObject.FromObject(photoMetaData);
            body["RetailerId"] = RetailerId;
            body["ApplicationId"] = ApplicationId;
            // Json.NET writes the byte array into the JSON as a base64 string.
            body["Image"] = File.ReadAllBytes(filePath);
            return body;
        }

        /// <summary>
        /// 非同期処理の完了を待つ(内部の待機は元のスレッドに戻らないため、UIスレッドからも呼べる)
        /// </summary>
        private static T Wait<T>(Task<T> task)
        {
            // GetResult rethrows the original exception rather than an AggregateException, though
            // SendAsync catches its own errors, so most failures arrive as result codes.
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// 要求を送信し、応答JSONをレスポンスクラスに変換する(応答が無い場合は既定値のまま)
        /// </summary>
        /// <param name="createBody">POST本文の作成(GETはnull)</param>
        private async Task<T> RequestAsync<T>(string url, Func<object> createBody = null) where T : new()
        {
            var result = await SendAsync(url, createBody, ReadJson<T>).ConfigureAwait(false);
            // Any code other than success, including the 401 code 3, is replaced by a fresh T, so
            // here a rejected token and a lost connection give the same object.
            return result.Item1 == RESULT_SUCCESS ? result.Item2 : new T();
        }

        /// <summary>
        /// 保存データ系の要求を送信し、通信結果を FuncResult に設定する
        /// </summary>
        private async Task<T> RequestSaveDataAsync<T>(string url, Func<object> createBody = null) where T : new()
        {
            var result = await SendAsync(url, createBody, ReadJson<T>).ConfigureAwait(false);
            // With dynamic, the FuncResult assignment is checked only at run time. A T without a
            // settable FuncResult throws RuntimeBinderException here instead of failing to
            // compile.
            dynamic response = result.Item1 == RESULT_SUCCESS ? result.Item2 : new T();
            // A parsed answer gets 0, and a fresh object gets -1 or 3.
            response.FuncResult = result.Item1;
            return response;
        }

        /// <summary>
        /// 応答JSONの変換
        /// </summary>
        private static T ReadJson<T>(byte[] data)
        {
            // The bytes are decoded as UTF-8 before parsing. A parse error thrown here is still
            // inside SendAsync's try block, so it is retried like a network error.
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
        }

        /// <summary>
        /// 要求を送信し、通信結果と変換した応答を返す(失敗時は設定の回数だけ間隔を空けて再送する)
        /// </summary>
        private async Task<Tuple<int, T>> SendAsync<T>(string url, Func<object> createBody, Func<byte[], T> read)
        {
            // The loop has no exit condition and ends only by a return. With RetryCount 2 there
            // are at most 3 attempts and 2 delays.
            for (var retryCount = 0; ; retryCount++)
            {
                try
                {
                    // The body delegate decides the method: null means GET, anything else means
                    // POST. A new message is built for each attempt because one message cannot be
                    // sent twice.
                    using (var request = new HttpRequestMessage(createBody == null ? HttpMethod.Get : HttpMethod.Post, url))
                    {
                        if (createBody != null)
                        {
                            // The delegate is called here, so body work such as reading or zipping
                            // files is repeated on every attempt.
                            request.Content = new StringContent(JsonConvert.SerializeObject(createBody()), Encoding.UTF8, "application/json");
                        }
                        using (var response = await mClient.SendAsync(request).ConfigureAwait(false))
                        {
                            // トークンが認められない場合はセッション切れとして返す
                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                // A 401 returns at once and is never retried.
                                return Tuple.Create(RESULT_SESSION_TIMEOUT, default(T));
                            }
                            // Any other non-success status throws here, which sends it through the
                            // retry path.
                            response.EnsureSuccessStatusCode();
                            return Tuple.Create(RESULT_SUCCESS, read(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)));
                        }
                    }
                }
                catch (Exception e)
                {
                    // クエリにはトークンが含まれるため、ログにはパスのみ出力する
                    AppLog.Instance.Error(e, url.Split('?')[0]);
                    // retryCount is the number of earlier failed attempts, starting at 0, so this
                    // gives up after RetryCount + 1 failures; a RetryCount of 0 means a single
                    // attempt.
                    if (mRetrySettings.RetryCount <= retryCount)
                    {
                        return Tuple.Create(RESULT_NOT_CONNECTED, default(T));
                    }
                }
                // The delay is reached only after a caught failure, because every success path
                // returns. The interval is given in seconds, so 5 waits 5000 ms.
                await Task.Delay(mRetrySettings.RetryIntervalSec * 1000).ConfigureAwait(false);
            }
        }
        #endregion
    }
}
