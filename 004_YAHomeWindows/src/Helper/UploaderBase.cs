/*
 * Uploads photos in parallel rounds. A derived class overrides UploadImage to send one photo, and
 * UploadAsync runs it over the list with a parallelism limit from settings, reporting progress
 * through Uploaded after every photo. After each round, one of two server checks picks the photos
 * still to upload, chosen by the check flag, and up to three rounds run. OriginalImageUploadAsync
 * is the fire-and-forget entry point that resets cancellation state first. Stop sets
 * IsCancellationRequested and cancels the shared token source, which ends the rounds with no
 * result event. Otherwise AllCompleted fires when the successful count equals the starting total,
 * and OnError(10002) fires when it does not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YALog;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// 画像アップローダー基底クラス
    /// </summary>
    public class UploaderBase : IDisposable
    {
        #region enum

        #endregion

        #region delegate

        /// <summary>
        /// 進捗が更新されたイベントメソッドの型
        /// </summary>
        /// <param name="currentValue">現在の値</param>
        /// <param name="totalValue">総容量</param>
        public delegate void ProgressEventHandler(int currentValue, int totalValue, int? uploadTime);

        /// <summary>
        /// すべてのアップロードが正常に終了したことを知らせるメソッドの型
        /// </summary>
        public delegate void AllCompletedEventHandler();

        /// <summary>
        /// エラーが発生したことを知らせるメソッドの型
        /// </summary>
        public delegate void ErrorHandler(int funcResult);
        #endregion

        #region value

        #endregion

        #region CommonMember
        /// <summary>
        /// WebApiアクセサー
        /// </summary>
        private WebApiAccessor mAccessor;

        /// <summary>
        /// キャンセルトークン
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;

        /// <summary>
        /// アップロード済み枚数
        /// </summary>
        private int mUploadedCount;

        /// <summary>
        /// アップロード時間
        /// </summary>
        private int? mUploadTime;

        /// <summary>
        /// サムネイル画像の並列アップロード数
        /// </summary>
        private readonly int mParallelUploadNum;

        /// <summary>
        /// アップロードをキャンセルしたかどうかを取得する
        /// </summary>
        public bool IsCancellationRequested { get; private set; }
        #endregion

        #region event
        /// <summary>
        /// アップロードイベント
        /// </summary>
        public event ProgressEventHandler Uploaded;

        /// <summary>
        /// 全アップロード完了イベント
        /// </summary>
        public event AllCompletedEventHandler AllCompleted;

        /// <summary>
        /// エラーイベント
        /// </summary>
        public event ErrorHandler OnError;
        #endregion

        #region private method
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploaderBase()
        {
            //and／or WebAccessorは、非static管理する
            mAccessor = new WebApiAccessor();

            mUploadedCount = 0;
            // Read once and used as MaxDegreeOfParallelism; ParallelOptions accepts only -1,
            // meaning no limit, or a positive value, and throws for other values when the options
            // are built.
            mParallelUploadNum = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.UploadThumbnailParallelNumber;
            AppLog.Instance.Trace($"サムネイル画像アップローダー[{mParallelUploadNum}]");
        }

        /// <summary>
        /// リソースの開放
        /// </summary>
        public void Dispose()
        {
            if (null != mAccessor)
            {
                mAccessor.Dispose();
                mAccessor = null;
            }
        }

        /// <summary>
        /// アップロード中止
        /// </summary>
        public void Stop()
        {
            try
            {
                // A token source exists only during a round, because each round's finally disposes
                // it and sets it to null; a Stop made when none exists sets no flag and cancels
                // nothing.
                if (null != mCancellationTokenSource)
                {
                    // The flag is set before Cancel so the round loop, which reads it after the
                    // round returns, stops without running a server check.
                    IsCancellationRequested = true;
                    mCancellationTokenSource.Cancel();
                    AppLog.Instance.Trace("◆◆◆ 画像アップローダーの停止要求を受理しました ◆◆◆◆");
                }
            }
            catch(Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// オリジナル画像を並列でアップロード
        /// </summary>
        /// <param name="photoMetaDataList">アップロード対象リスト</param>
        /// <remarks>非同期メソッドはvoidで記述するんやで</remarks>
        public async void OriginalImageUploadAsync(List<PhotoMetaData> photoMetaDataList, bool check = false)
        {
            try
            {
                AppLog.Instance.Start();

                // Resetting here keeps a Stop from an earlier run from ending this one.
                IsCancellationRequested = false;
                mCancellationTokenSource = new CancellationTokenSource();

                // Clearing it lets the first photo of this run measure and report a fresh upload
                // time.
                mUploadTime = null;

                List<PhotoMetaData> uploadTargetList = null;

                uploadTargetList = photoMetaDataList;
                // A null list starts nothing, and no event fires.
                if (null != uploadTargetList)
                {
                    await UploadAsync(uploadTargetList, check);
                }
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
                // Any exception reports the same 10002 code that UploadAsync uses for failed
                // uploads.
                OnError?.Invoke(10002);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 画像を並列でアップロード
        /// </summary>
        /// <param name="photoMetaDataList">アップロード対象リスト</param>
        internal async Task UploadAsync(List<PhotoMetaData> photoMetaDataList, bool check = true)
        {
            // photoMetaDataList must not be null, since its Count is read straight away.
            AppLog.Instance.Start($"==== Upload ==== TotalCount:{photoMetaDataList.Count}");

            int totalCount = photoMetaDataList.Count;
            // totalCount is fixed from the first list, while this counter keeps growing across
            // rounds, so photos sent in later rounds add to the same total.
            mUploadedCount = 0;

            var stopwatch = new Stopwatch();
            if (totalCount > 0)
            {
                // リトライ回数
                int maxRetryCount = 3;
                List<PhotoMetaData> uploadTargetList = photoMetaDataList;
                // For 10 photos where 8 succeed, the server check returns the 2 left; round 2
                // sends them, the count reaches 10, the next check returns an empty list, the loop
                // breaks, and AllCompleted fires. If photos are still listed after round 3, or a
                // check returns null, OnError fires and the method returns.
                for (int retryCount = 1; retryCount <= maxRetryCount; retryCount++)
                {
                    await Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // This rebuilds the token source for the second and later rounds,
                            // because the previous round's finally disposed it.
                            if (null == mCancellationTokenSource)
                            {
                                mCancellationTokenSource = new CancellationTokenSource();
                            }

                            var options = new ParallelOptions
                            {
                                MaxDegreeOfParallelism = mParallelUploadNum,
                                CancellationToken = mCancellationTokenSource.Token
                            };

                            // 並列処理
                            ParallelLoopResult result = Parallel.ForEach(uploadTargetList, options, photoMetaData =>
                            {
                                //-- キャンセル要求がないかチェック
                                options.CancellationToken.ThrowIfCancellationRequested();

                                // One stopwatch serves every parallel body, and only a body that
                                // finds mUploadTime still null writes the elapsed time.
                                stopwatch.Start();
                                var uploaded = UploadImage(photoMetaData);
                                stopwatch.Stop();
                                if (mUploadTime == null)
                                {
                                    mUploadTime = (int)stopwatch.Elapsed.TotalMilliseconds;
                                    AppLog.Instance.Trace($"○○○○ Upload Time:{mUploadTime}[ms]");
                                }

                                // Only true results are counted, but progress is reported after
                                // every photo with the current count and the starting total.
                                if (uploaded)
                                {
                                    Interlocked.Increment(ref mUploadedCount);
                                }

                                //-- ★Taskの中、具体的にはForEachの中から、MainThreaDで描画、直接は不可
                                Uploaded?.Invoke(mUploadedCount, totalCount, mUploadTime);
                            });

                            // 完了まで待つ
                            while (!result.IsCompleted) ;
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation ends the round quietly; the retry loop then stops
                            // without a server check.
                            AppLog.Instance.Trace("◆◆◆ Parallel.ForEach処理は取り消されました ◆◆◆");
                        }
                        finally
                        {
                            if (null != mCancellationTokenSource)
                            {
                                mCancellationTokenSource.Dispose();
                                mCancellationTokenSource = null;
                            }
                        }
                    });

                    AppLog.Instance.Trace($"AllCompleted Count[{mUploadedCount}] ==========>");
                    // After a cancellation, the loop ends with no server check, and because the
                    // flag is set, neither AllCompleted nor OnError fires below.
                    if (IsCancellationRequested)
                    {
                        break;
                    }
                    // True uses the album-level original check, and false uses the per-photo
                    // check.
                    if (check)
                    {
                        AppLog.Instance.Trace($"■GetGetUploadTargetList：チェック");
                        uploadTargetList = GetGetUploadTargetList(uploadTargetList);
                    }
                    else
                    {
                        AppLog.Instance.Trace($"□GetGetUploadTargetList：チェック");
                        uploadTargetList = GetUploadTargetList(uploadTargetList);
                    }

                    // An empty list means nothing is left to upload, while null means the server
                    // check failed.
                    if (uploadTargetList != null && uploadTargetList.Count == 0)
                    {
                        break;
                    }
                    else if (uploadTargetList == null || retryCount == maxRetryCount)
                    {
                        OnError?.Invoke(10002);
                        return;
                    }
                }
            }
            else
            {
                AppLog.Instance.Trace($"AllCompleted *** アップロード済み *** ==========>");
                // Empty input reports progress as 1 of 1 with time 0; then totalCount and
                // mUploadedCount are both 0, so AllCompleted fires.
                Uploaded?.Invoke(1, 1, 0);
            }

            // キャンセルの場合は処理を行わない
            if (!IsCancellationRequested)
            {
                // Success needs UploadImage to have returned true for as many photos as the
                // starting list held; a photo the server stops listing after a false result leaves
                // the count short and leads to OnError.
                if (totalCount == mUploadedCount)
                {
                    //-- 完了イベント
                    AllCompleted?.Invoke();
                }
                else
                {
                    OnError?.Invoke(10002);
                    return;
                }
            }

            AppLog.Instance.End($"==== Upload END ====");
        }

        /// <summary>
        /// 画像をアップロードする
        /// </summary>
        /// <param name="photoMetaData">メタデータ</param>
        /// <returns>結果：true=成功、false=失敗</returns>
        public virtual bool UploadImage(PhotoMetaData photoMetaData)
        {
            // Derived classes override this to send one photo; it is called from up to
            // mParallelUploadNum threads at once.
            return false;
        }

        /// <summary>
        /// アップロード対象リスト取得
        /// </summary>
        private List<PhotoMetaData> GetUploadTargetList(List<PhotoMetaData> photoMetaDataList)
        {
            List<PhotoMetaData> uploadTargetList = null;

            // Null or empty input returns null, which UploadAsync treats as a failed check.
            if (photoMetaDataList != null && 0 < photoMetaDataList.Count)
            {
                // アップロード対象かチェック
                var checkList = photoMetaDataList.Select(m => m.DevicePhotoId).ToList();
                // Sends the device photo ids; each result carries a Requirement flag marking
                // photos that still need uploading.
                var response = mAccessor.CheckUploadedPhoto(checkList);
                if (response.CheckResponse())
                {
                    // チェック結果から結果が1の写真データを取得
                    List<string> requirementList = response.CheckResultList.Where(m => m.Requirement).Select(m => m.DevicePhotoId).ToList();
                    // 取得したデータからアップロード対象となる写真データを抽出
                    uploadTargetList = photoMetaDataList.Where(m => requirementList.Contains(m.DevicePhotoId)).ToList();
                    AppLog.Instance.Trace("アップロード対象チェック：成功");

                }
                else
                {
                    // A failed check returns null, so UploadAsync stops with OnError.
                    AppLog.Instance.Error("アップロード対象チェック：失敗");

                }
            }

            return uploadTargetList;
        }

        /// <summary>
        /// アップロード対象リスト取得
        /// </summary>
        private List<PhotoMetaData> GetGetUploadTargetList(List<PhotoMetaData> photoMetaDataList)
        {
            List<PhotoMetaData> uploadTargetList = null;
            // The query is built from the album being edited, with the application id from user
            // settings written into it first, rather than from the input list.
            var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            album.ApplicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;
            var login = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
            var response = mAccessor.CheckUploadedOriginal(album, login);
            if (response.CheckResponse())
            {
                uploadTargetList = new List<PhotoMetaData>();
                // If Uploaded is false the list stays empty, which UploadAsync reads as nothing
                // left to upload.
                if (response.Uploaded)
                {
                    // The server's list for this application id sets the order, and ids missing
                    // from the input are skipped, so the result is always a subset of the given
                    // photos.
                    foreach (var devicePhotoId in response.ApplicationDevicePhotoList.Where(x => x.ApplicationId == album.ApplicationId).FirstOrDefault().DevicePhotoList)
                    {
                        var photoMetaData = photoMetaDataList.Where(x => x.DevicePhotoId == devicePhotoId.DevicePhotoId).FirstOrDefault();
                        if(photoMetaData != null)
                        {
                            uploadTargetList.Add(photoMetaData);
                        }
                    }
                }

                AppLog.Instance.Trace("アップロード対象チェック：成功");

            }
            else
            {
                AppLog.Instance.Error("アップロード対象チェック：失敗");
                return null;
            }
            return uploadTargetList;
        }
    }
}
