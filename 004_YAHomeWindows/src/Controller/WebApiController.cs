/*
 * Runs the web API calls through one WebApiAccessor, each inside a thread-pool task, and turns
 * each response into a simple result. Results are an AlbumInfo or album id, a bool that is true
 * for a zero code, or the raw int code. The stored parent window only gates the calls: until
 * Initialize gives a non-null value, each async method returns null, false or -1 without calling
 * the accessor. CompositionTaskAsync and ResumeCompositionTask share a CountdownEvent, so a
 * composition can wait until print image ids have been delivered.
 */
using System;
using System.Net.Http;
using System.Threading;
using YAHomeWindows.Accessor;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using System.Windows;
using YALog;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// Web API 操作
    /// </summary>
    public class WebApiController
    {
        /// <summary>親ウィンドウ</summary>
        private DependencyObject mParentWindow;
        /// <summary>アクセサ</summary>
        private WebApiAccessor mAccessor;
        /// <summary>インスタンス</summary>
        private static readonly WebApiController mInstance = new WebApiController();
        /// <summary>インスタンス</summary>
        public static WebApiController Instance
        {
            // The single instance holds the accessor and the composition event, so all callers
            // share them.
            get { return mInstance; }
        }
        /// <summary>初期化したかどうか</summary>
        public bool Initialized { get; private set; }
        /// <summary>合成結果ファイル出力イベント</summary>
        private readonly CountdownEvent mCompositionTaskEvent = new CountdownEvent(1);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private WebApiController()
        {
            // Created once together with the singleton and used by every API call.
            mAccessor = new WebApiAccessor();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="parentWindow">親ウィンドウ</param>
        public void Initialize(DependencyObject parentWindow)
        {
            // Any non-null object enables the API methods; nothing else about it is used in this
            // class.
            mParentWindow = parentWindow;
            Initialized = true;
        }

        #region APIアクセサを呼び出し

        /// <summary>
        /// アルバムID取得
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<AlbumInfo> GetAlbumInfoAsync()
        {
            AlbumInfo albumInfo = null;

            YALog.AppLog.Instance.Trace("GetAlbumInfoAsync");
            if (mParentWindow != null)
            {
                YALog.AppLog.Instance.Trace("Dispatcher.Invoke");

                // ConfigureAwait(false) lets the rest of the method resume on a pool thread
                // instead of the caller's context.
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    AlbumIdResponse response = await mAccessor.GetAlbumIdAsync();
                    // Result 0 means success, and AlbumInfo is built from the application id and
                    // album id. Any other code waits one second, and the method then returns null
                    // without retrying.
                    if (response.Result == 0)
                    {
                        string appId = response.ApplicationId;
                        string albumId = response.AlbumId;
                        albumInfo = new AlbumInfo(appId, albumId);

                    }
                    else
                    {
                        await System.Threading.Tasks.Task.Delay(1000);
                    }
                }).ConfigureAwait(continueOnCapturedContext: false);
            }

            return albumInfo;

        }
        /// <summary>
        /// アルバムID取得
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<string> GetAlbumIdAsync()
        {
            string albumId = null;

            YALog.AppLog.Instance.Trace("GetAlbumIdAsync");
            if (mParentWindow != null)
            {
                YALog.AppLog.Instance.Trace("Dispatcher.Invoke");

                await System.Threading.Tasks.Task.Run(async () =>
                {
                    // Same accessor call as GetAlbumInfoAsync, keeping only the album id. A
                    // non-zero result gives null after a one-second pause.
                    AlbumIdResponse response = await mAccessor.GetAlbumIdAsync();
                    if (response.Result == 0)
                    {
                        albumId = response.AlbumId;

                    }
                    else
                    {
                        await System.Threading.Tasks.Task.Delay(1000);
                    }
                }).ConfigureAwait(continueOnCapturedContext: false);
            }

            return albumId;
        }

        /// <summary>
        /// 製品登録
        /// </summary>
        /// <param name="album"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> PostProductInfoAsync(AlbumInfo album)
        {
            bool result = false;

            if (mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    int response = await mAccessor.PostProductInfoAsync(album);
                    // The accessor returns a plain int code, and 0 becomes true. Without a parent
                    // window, false is returned.
                    result = response == 0;
                });
            }

            return result;
        }

        /// <summary>
        /// 写真メタ情報受付
        /// </summary>
        /// <param name="album"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> PostAddPhotoMetaAsync(AlbumInfo album)
        {
            bool result = false;

            if (mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    int response = await mAccessor.PostAddPhotoMetaAsync(album);
                    // Same mapping as PostProductInfoAsync: code 0 gives true, and any other code
                    // gives false.
                    result = response == 0;
                });
            }

            return result;
        }

        /// <summary>
        /// 使用写真枚数決定
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<int> AutoLayoutAsync(AlbumInfo album, LoginInfo login)
        {
            int result = -1;

            if(mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    AutoLayoutResponse response = await mAccessor.AutoLayoutAsync(album, login);
                    // The result code is passed through unchanged. The caller gets -1 when no
                    // parent window was set.
                    result = response.Result;
                });
            }

            return result;
        }

        /// <summary>
        /// 結果写真ファイル生成
        /// </summary>
        /// <param name="album"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> CompositionTaskAsync(AlbumInfo album)
        {
            bool result = false;

            if (mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    // If print image ids are not ready yet, the call blocks its pool thread until
                    // ResumeCompositionTask signals that the ids have arrived. The event is reset
                    // before the ids are checked, so a signal that comes in between is kept.
                    lock (mCompositionTaskEvent)
                    {
                        mCompositionTaskEvent.Reset();
                    }
                    // Worked order: Reset sets the count to 1, the ids are empty so the task
                    // waits, then ResumeCompositionTask signals the count to 0 and the request is
                    // sent. A Resume that came before Reset is undone by it.
                    if((album.PrintImageIdList == null)
                        || (album.PrintImageIdList.Count == 0))
                    {
                        AppLog.Instance.Trace("PrintImageIds 待機中...");
                        // Wait has no timeout, so this pool thread stays blocked until
                        // ResumeCompositionTask is called. The lock is not held here, which lets
                        // ResumeCompositionTask take it.
                        mCompositionTaskEvent.Wait();
                        AppLog.Instance.Trace("PrintImageIds 再開");
                    }
                    else
                    {
                        AppLog.Instance.Trace("PrintImageIds OK");
                    }

                    AppLog.Instance.Trace($"PrintImageIds:{album.PrintImageIdList?.Count} >>> CompositionTaskAsync");
                    int response = await mAccessor.CompositionTaskAsync(album);
                    result = response == 0;
                }).ConfigureAwait(continueOnCapturedContext: false);
            }

            return result;
        }

        /// <summary>
        /// 作評結果ファイル生成待機解除
        /// </summary>
        public void ResumeCompositionTask()
        {
            // Signal releases the waiter, or lets a composition that has not started waiting yet
            // pass. Each composition resets the count to 1 before it checks the ids.
            lock (mCompositionTaskEvent)
            {
                // Calling Signal when the count is already 0 throws InvalidOperationException, so
                // extra calls are skipped. The lock keeps this check and Signal from interleaving
                // with Reset.
                if (!mCompositionTaskEvent.IsSet)
                {
                    mCompositionTaskEvent.Signal();
                }
            }
        }

        /// <summary>
        /// アルバム注文確定
        /// </summary>
        /// <param name="saveIds"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> OrderConfirmAsync(string saveIds, LoginInfo login)
        {
            bool result = false;

            if (mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    AppLog.Instance.Trace("SaveIds:" + saveIds + " >>> OrderConfirmAsync");
                    string[] ids;
                    // An empty string becomes an empty array, since Split would yield one empty
                    // id. Otherwise "12,34" gives ["12","34"], and "12,,34" keeps an empty entry
                    // in the middle.
                    if (saveIds == string.Empty)
                    {
                        ids = new string[] { };
                    }
                    else
                    {
                        ids = saveIds.Split(',');
                    }
                    OrderConfirmResponse response =
                        await mAccessor.PostOrderConfirmAsync(ids, login);
                    result = response.Result == 0;
                }).ConfigureAwait(continueOnCapturedContext: false);
            }

            return result;
        }

        /// <summary>
        /// カート削除
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<int> DeleteCartItemAsync()
        {
            int result = -1;
            if (mParentWindow != null)
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    CartDeleteResponse response = await mAccessor.PostCartDeleteAsync();
                    // 処理完了時にResult=0:OKが返せなかった場合、ResultにDeleteResultの値が返るためエラーとして処理する
                    if (response.Result == 0 && response.DeleteResult == false)
                    {
                        // Result 0 with DeleteResult false is treated as failure: it is logged and
                        // -1 is returned. Every other response passes Result through, so 0 with
                        // DeleteResult true gives 0 and a non-zero code is returned as is.
                        AppLog.Instance.Error("●●●●失敗=[カート削除: Result False]");
                    }
                    else
                    {
                        result = response.Result;
                    }

                }).ConfigureAwait(continueOnCapturedContext: false);
            }

            return result;
        }

        #endregion

    }
}
