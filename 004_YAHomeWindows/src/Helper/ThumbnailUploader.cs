/*
 * Uploads thumbnails for a list of photos to the server in parallel batches and reports progress,
 * completion or failure through events. ThumbnailUploadAsync resets the shared state and starts a
 * detached worker loop. It then polls once a second, counting entries with result 0 in the shared
 * result dictionary until every photo is counted, a stop is requested or the stall limit is
 * reached. The worker asks the server which photos still need a thumbnail, pre-marks the rest as
 * done, and uploads whichever pending thumbnails exist on disk. Past the stall limit, photos not
 * uploaded are dropped from the current album and deleted on the server.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// Each call to ThumbnailUploadAsync reinitialises the token source, flags, stopwatch and
    /// result dictionary, which the worker thread and the polling loop then share with no locking
    /// beyond the dictionary's own.
    /// </summary>
    public class ThumbnailUploader : IDisposable
    {
        #region メンバ変数
        private WebApiAccessor                 mAccessor = null;                                        // サーバアクセスクラス
        private CancellationTokenSource        mCancellationTokenSource = null;                         // 中断用
        private int                            mUploadedCount = 0;                                      // アップロード数
        /// <summary>
        /// Milliseconds reported with progress; the polling loop writes the cumulative stopwatch
        /// time and UploadAsync writes the duration of its last batch.
        /// </summary>
        private int?                           mUploadTime = null;
        /// <summary>
        /// Read from application settings in the constructor and used as MaxDegreeOfParallelism,
        /// which Parallel.ForEach requires to be positive or -1.
        /// </summary>
        private readonly int                   mParallelUploadNum;                                      // 並列アップロード数
        private Stopwatch                      mStopwatch = null;                                       // パフォーマンス計測用
        /// <summary>
        /// Incremented by RetryJudgment for each worker pass that made no progress or ended with
        /// failures; it is reset only when a run starts, so stalls accumulate over the whole run.
        /// </summary>
        private int                            mStagnationCount = 0;                                    // アップロード停滞用カウント回数
        private readonly int                   mRetryCount = 3;                                         // アップロードリトライ回数
        private readonly int                   mUploadAtOnce = 50;                                      // 一度にアップロードする数
        /// <summary>
        /// Keyed by PhotoId, with the upload result code as value, where 0 counts as success.
        /// Entries are only added with TryAdd, so a failed photo keeps its nonzero code for the
        /// rest of the run.
        /// </summary>
        private ConcurrentDictionary<string, int>  mUploadResultDictionary = null;                      // アップロード結果(PhotoId,結果)
        #endregion

        #region イベント
        /// <summary>
        /// Arguments are uploaded count, total count, elapsed milliseconds and parallel degree;
        /// after the polling loop a fixed 100, 100, 1000, 1 is sent as the full-progress signal.
        /// </summary>
        public delegate void ProgressEventHandler(int currentValue, int totalValue, int? uploadTime, int parallelUploadNum);    // 進捗イベントハンドラ
        public event         ProgressEventHandler Uploaded;

        public delegate void AllCompletedEventHandler();                                // 全アップ終了イベント
        public event         AllCompletedEventHandler AllCompleted;

        /// <summary>
        /// Raised with -1 when the server target check fails, or when PostDeletePhotoData fails
        /// after the stall limit.
        /// </summary>
        public delegate void ErrorHandler(int funcResult);                              // エラー
        public event         ErrorHandler OnError;
        #endregion

        #region プロパティ
        public bool IsCancellationRequested
        {
            get;
            private set;
        }
        public bool IsOverRetryCount
        {
            get;
            private set;
        }
        #endregion

        //--------------------------------------------------------------------------------------------
        /// <summary> コンストラクタ
        /// </summary>
        public ThumbnailUploader()
        {
            mAccessor           = new WebApiAccessor();
            mUploadedCount      = 0;
            mParallelUploadNum  = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.UploadThumbnailParallelNumber;
            AppLog.Instance.Trace($"サムネイル画像アップローダー[{mParallelUploadNum}]");
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> IDisposable.Dispose
        /// </summary>
        public void Dispose()
        {
            // Only the accessor is released here; the token source is disposed by the upload
            // methods themselves.
            if (mAccessor != null)
            {
                mAccessor.Dispose();
                mAccessor = null;
            }
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> Imageファイル アップロード停止
        /// </summary>
        public void Stop()
        {
            try
            {
                // Stop acts only while a token source exists; UploadAsync nulls it after each
                // batch, and RetryJudgment and StopUpload null it as well.
                if (mCancellationTokenSource != null)
                {
                    IsCancellationRequested = true;
                    // Cancelling makes a running Parallel.ForEach stop starting items and throw
                    // OperationCanceledException, and the flag ends both the worker loop and the
                    // polling loop.
                    mCancellationTokenSource.Cancel();
                    AppLog.Instance.Trace("◆◆◆ サムネイル画像アップローダーの停止要求を受理しました ◆◆◆◆");
                }
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> Thumbnail を作成し、サーバ（Web API)にアップロードする
        /// </summary>
        /// <returns></returns>
        public async Task ThumbnailUploadAsync(List<PhotoMetaData> photoMetaDataList)
        {
            try
            {
                AppLog.Instance.Start();

                // Per-run state is reset before the worker starts, because the worker reads these
                // fields from another thread right away.
                IsCancellationRequested     = false;
                IsOverRetryCount            = false;
                mCancellationTokenSource    = new CancellationTokenSource();
                mUploadTime                 = null;
                mUploadResultDictionary     = new ConcurrentDictionary<string, int>();
                mStagnationCount            = 0;
                mStopwatch                  = new Stopwatch();

                // The total is captured once; photos the server does not need are pre-marked with
                // 0 by the worker, so they count toward it.
                var currentPhotoMetaDataListCount = photoMetaDataList.Count;

                // アップロード開始
                UploadTaskAsync(photoMetaDataList);

                //----------------------------------------------------------------
                // 画像ファイル([ThumbnailsFolderPath]/*.jpg)をWeb API経由でアップロード
                var uploadSuccessCount = 0;
                while (uploadSuccessCount < currentPhotoMetaDataListCount
                    && IsCancellationRequested == false
                    && IsOverRetryCount == false)
                { 
                    // Successes are recounted from the dictionary on every poll and include
                    // pre-marked photos; e.g. 10 photos of which the server needs only 4 show 6/10
                    // before any upload finishes.
                    uploadSuccessCount = mUploadResultDictionary.Values.Where(x => x == 0).Count();
                    mUploadTime        = (int)mStopwatch.Elapsed.TotalMilliseconds;
                    // The stopwatch runs only while a batch is uploading, so no progress is
                    // reported until the first batch has started.
                    if (0 < mUploadTime)
                    {
                        AppLog.Instance.Trace($"UploadCount:{uploadSuccessCount}/{currentPhotoMetaDataListCount} UploadTime:{mUploadTime}[ms]");
                        Uploaded?.Invoke(uploadSuccessCount, currentPhotoMetaDataListCount, mUploadTime, mParallelUploadNum);
                    }
                    await Task.Delay(1000);
                }

                // On reaching the stall limit, photos without a 0 result are removed from the
                // album and deleted on the server. OnError is raised and the method returns only
                // when that cleanup fails and a handler is attached; otherwise the run continues
                // to the 100% report and AllCompleted.
                if (IsOverRetryCount && PostDeletePhotoData(photoMetaDataList) == false && OnError != null)
                {
                    OnError?.Invoke(-1);
                    return;
                }

                //----------------------------------------------------------------
                // 100％ 表示
                Uploaded?.Invoke(100, 100, 1000, 1);

                // 後始末
                if (IsCancellationRequested == false)
                {
                    // A stop request, including the forced stop after a failed target check, skips
                    // EndUploadAsync and so AllCompleted, though the 100% progress event above is
                    // still sent.
                    await EndUploadAsync();
                }
            }
            catch(Exception e)
            {
                AppLog.Instance.Error(e);
                throw;
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロードのTask
        /// </summary>
        /// <param name="photoMetaDataList"></param>
        /// <returns></returns>
        private async void UploadTaskAsync(List<PhotoMetaData> photoMetaDataList)
        {
            // Runs detached and the returned task is discarded, so exceptions in this loop never
            // reach ThumbnailUploadAsync. The caller observes it only through the result
            // dictionary and the IsOverRetryCount and IsCancellationRequested flags.
            _ = Task.Run(async () =>
            {
                var photoMetaDataListTemp   = photoMetaDataList;
                var uploadedCount           = 0;
                // GetUploadTargetList calls the server synchronously on this worker thread and
                // keeps only the photos the server reports as still needing a thumbnail.
                photoMetaDataListTemp       = GetUploadTargetList(photoMetaDataList);
                // A null list means the server check failed or the input was empty, and either
                // case is treated as an immediate forced stop that keeps the album's photos and
                // is reported through OnError.
                if (photoMetaDataListTemp == null)
                {
                    StopUpload();
                    OnError?.Invoke(-1);
                    return;
                }

                var photoMetaDataListTempCount  = photoMetaDataListTemp?.Count;
                var photoMetaDataListCount      = photoMetaDataList.Count;
                // Photos the server already has are recorded as successes up front so the success
                // count can reach the full list size; e.g. 10 photos with 4 required add 6 entries
                // with 0. Except finds them because the target list holds the same instances,
                // filtered from this list.
                if (photoMetaDataListTempCount < photoMetaDataListCount)
                {
                    foreach (var data in photoMetaDataList.Except(photoMetaDataListTemp))
                    {
                        mUploadResultDictionary.TryAdd(data.PhotoId, 0);
                    }
                }

                var currentPhotoMetaDataListCount = photoMetaDataList?.Count();
                // lastTimeCount starts at the full list size, so a first pass that uploads nothing
                // counts as a stall only when every photo was pending.
                var lastTimeCount = currentPhotoMetaDataListCount;
                var uploadSuccessCount = 0;
                while (uploadSuccessCount < currentPhotoMetaDataListCount
                    && IsCancellationRequested == false
                    && IsOverRetryCount == false)
                {
                    // Only thumbnails already on disk are uploaded in a pass; the rest stay
                    // pending and are checked again a second later, so files that appear later are
                    // picked up on a later pass.
                    var uploadTargetListTemp = photoMetaDataListTemp?.Where(x => File.Exists(x.ThumbnailFilePath)).ToList();
                    if (uploadTargetListTemp != null && 0 < uploadTargetListTemp.Count)
                    {
                        // アップロード開始
                        mStopwatch.Start();
                        await UploadAsync(uploadTargetListTemp);
                        uploadedCount += uploadTargetListTemp.Count;
                        // Every photo sent in the batch leaves the pending list whatever its
                        // result, so a failed upload is not sent again and its nonzero code stays
                        // in the dictionary.
                        photoMetaDataListTemp = photoMetaDataListTemp.Except(uploadTargetListTemp).ToList();
                        mStopwatch.Stop();
                    }
                    // A pass that leaves the pending count unchanged counts as a stall; a
                    // lastTimeCount of 0 turns this check off, leaving the failure check below to
                    // drive the count once nothing is pending.
                    if (0 < lastTimeCount
                        && lastTimeCount == photoMetaDataListTemp.Count)
                    {
                        RetryJudgment();
                    }
                    else
                    {
                        lastTimeCount = photoMetaDataListTemp.Count;
                    }
                    uploadSuccessCount = mUploadResultDictionary.Values.Where(x => x == 0).Count();
                    // With nothing pending but failures recorded, each pass counts as a stall.
                    // Trace: 4 required uploads with 1 failure give stalls on the upload pass and
                    // the two passes after it, and the third sets IsOverRetryCount, which ends
                    // both loops.
                    if (photoMetaDataListTemp.Count == 0 && 0 < mUploadResultDictionary.Values.Where(x => x != 0).Count())
                    {
                        RetryJudgment();
                    }
                    await Task.Delay(1000);
                }
            });
            return;
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロードの再実行確認
        /// </summary>
        private void RetryJudgment()
        {
            mStagnationCount += 1;
            // With mRetryCount at 3, the third stall ends the run: the flag stops both loops, and
            // cancelling the source makes an in-progress Parallel.ForEach stop taking new items.
            if (mRetryCount <= mStagnationCount)
            {
                IsOverRetryCount = true;
                mCancellationTokenSource?.Cancel();
                mCancellationTokenSource?.Dispose();
                mCancellationTokenSource = null;
                AppLog.Instance.Error("◆◆◆ サムネイル画像アップローダーが規定回数失敗しました。 ◆◆◆◆");
            }
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロードの停止
        /// </summary>
        private void StopUpload()
        {
            // Unlike RetryJudgment, this sets IsCancellationRequested, which makes
            // ThumbnailUploadAsync skip both the deletion cleanup and EndUploadAsync.
            IsCancellationRequested = true;
            mCancellationTokenSource?.Cancel();
            mCancellationTokenSource?.Dispose();
            mCancellationTokenSource = null;
            AppLog.Instance.Error("◆◆◆ サムネイル画像アップローダーを強制停止しました。 ◆◆◆◆");
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロード実行
        /// </summary>
        /// <param name="photoMetaDataList">写真データリスト</param>
        private async Task UploadAsync(List<PhotoMetaData> photoMetaDataList)
        {
            var photoMetaDataListCount  = photoMetaDataList.Count;
            mUploadedCount              = 0;
            var lockObject              = new object();

            AppLog.Instance.Start($"==== アップロード開始 ==== TotalCount:{photoMetaDataListCount}");
            Stopwatch stopWatch = new Stopwatch();

            if (0 < photoMetaDataListCount)
            {
                await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The source is disposed and nulled at the end of every batch, so each
                        // batch after the first creates a fresh one here on the worker thread.
                        if (mCancellationTokenSource == null)
                        {
                            AppLog.Instance.Trace("○○○○ mCancellationTokenSource is null");
                            mCancellationTokenSource = new CancellationTokenSource();
                        }
                        var options = new ParallelOptions()
                        {
                            MaxDegreeOfParallelism = mParallelUploadNum,
                            CancellationToken      = mCancellationTokenSource.Token,
                        };
                        stopWatch.Start();

                        // Parallel.ForEach blocks this thread until all items finish or
                        // cancellation throws, running at most mParallelUploadNum uploads at once,
                        // each writing its own dictionary entry.
                        var result = Parallel.ForEach(photoMetaDataList, 
                                                      options, 
                                                      (photoMetaData) =>
                        {
                            // 中断チェック
                            options.CancellationToken.ThrowIfCancellationRequested();
                            var uploadResult = mAccessor.UploadThumbnailImage(photoMetaData);
                            if (uploadResult != 0)
                            {
                                AppLog.Instance.Error($"●●●● {photoMetaData} NG...");
                            }

                            // アップロード結果を辞書に登録
                            var dicResult = mUploadResultDictionary.TryAdd(photoMetaData.PhotoId, uploadResult);
                            if (dicResult == false)
                            {
                                AppLog.Instance.Trace("mUploadResultDictionary 追加失敗");
                                // The lock and null check make concurrent duplicates cancel and
                                // dispose the shared source once; items already running see the
                                // cancellation through the token captured in options.
                                lock(lockObject)
                                {
                                    if(mCancellationTokenSource != null)
                                    {
                                        mCancellationTokenSource?.Cancel();
                                        mCancellationTokenSource?.Dispose();
                                        mCancellationTokenSource = null;
                                    }
                                }
                            }
                            return;
                        });
                        // スレッドの処理が終わるまで待つ
                        while (!result.IsCompleted);
                        stopWatch.Stop();
                        mUploadTime = (int)stopWatch.Elapsed.TotalMilliseconds;
                        AppLog.Instance.Trace($"==== アップロード完了 ==== Upload Time:{mUploadTime}[ms]");
                    }
                    catch (OperationCanceledException)
                    {
                        // Rethrowing makes the awaited task fail, which ends the worker loop in
                        // UploadTaskAsync at its await; the finally below still disposes the
                        // source.
                        AppLog.Instance.Info("◆タスクがキャンセルされました");
                        throw;
                    }
                    finally
                    {
                        // Disposing here leaves mCancellationTokenSource null between batches.
                        if (mCancellationTokenSource != null)
                        {
                            mCancellationTokenSource.Dispose();
                            mCancellationTokenSource = null;
                        }
                    }
                }, TaskCreationOptions.AttachedToParent);
                AppLog.Instance.Trace($"AllCompleted Count[{mUploadedCount}] ==========>");
            }
            else
            {
                AppLog.Instance.Trace("AllCompleted *** アップロード済み *** ==========>");
                // Reached only for an empty batch, which UploadTaskAsync never passes because it
                // checks the count first.
                Uploaded?.Invoke(1, 1, 0, 1);
            }
            AppLog.Instance.End("==== Upload END ====");

            return;
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロード終了処理
        /// </summary>
        private async Task EndUploadAsync()
        {
            AppLog.Instance.Start("==== EndUpload ====");

            // Releases any token source still held; the method awaits nothing and so runs
            // synchronously.
            if (mCancellationTokenSource != null)
            {
                mCancellationTokenSource.Dispose();
                mCancellationTokenSource = null;
            }

            // 中断でない
            if (IsCancellationRequested == false)
            {
                // 完了のお知らせ
                AllCompleted?.Invoke();
            }

            AppLog.Instance.End("==== EndUpload END ====");
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> アップロード対象リストを返す
        /// </summary>
        /// <param name="photoMetaDataList"></param>
        /// <returns></returns>
        public List<PhotoMetaData> GetUploadTargetList(List<PhotoMetaData> photoMetaDataList)
        {
            List<PhotoMetaData> uploadTargetList = null;
            // Null, rather than an empty list, signals no input or a failed server check; an empty
            // list means the server needs none of the photos.
            if (photoMetaDataList == null || photoMetaDataList.Count <= 0)
            {
                return uploadTargetList;
            }
            var checkList = photoMetaDataList.Select(m => m.DevicePhotoId).ToList();
            // Every DevicePhotoId goes in one request, and the response marks which ones still
            // need a thumbnail through RequirementTh.
            var response     = mAccessor.CheckUploadedPhoto(checkList);
            if (response.CheckResponse())
            {
                var requirementList = response.CheckResultList.Where(m => m.RequirementTh).Select(m => m.DevicePhotoId).ToList();
                // Only photos whose DevicePhotoId the server flagged are returned, in the input
                // order.
                uploadTargetList    = photoMetaDataList.Where(m => requirementList.Contains(m.DevicePhotoId)).ToList();
                AppLog.Instance.Trace("アップロード対象チェック：成功");
            }
            else
            {
                AppLog.Instance.Error("アップロード対象チェック：失敗");
            }
            return uploadTargetList;
        }

        //--------------------------------------------------------------------------------------------
        /// <summary> 写真データ削除
        /// </summary>
        /// <param name="photoMetaDataList">写真データリスト</param>
        /// <returns></returns>
        public bool PostDeletePhotoData(List<PhotoMetaData> photoMetaDataList)
        {
            // 削除用データ取得
            var applicationId       = UserSettingsAccessor.Instance.Settings.ApplicationId;
            // Returns false without touching the album when no application ID is stored, so
            // ThumbnailUploadAsync raises OnError(-1) if a handler is attached.
            if(String.IsNullOrEmpty(applicationId))
            {
                return false;
            }
            // ローカルユーザが無くなった場合に対応する
            if (photoMetaDataList == null || photoMetaDataList.Count <= 0)
            {
                return false;
            }
            // アップロードに成功した写真を削除対象から除外する
            var uploadedPhotoList       = mUploadResultDictionary.Where(c => c.Value == 0).Select(c=> c.Key);
            // deleteData holds every photo without a 0 result, both failures and photos never
            // attempted; e.g. 10 photos with 7 successes leave 3 to delete.
            PhotoMetaData[] deleteData = photoMetaDataList.Where(c => uploadedPhotoList.Contains(applicationId+ "_" + c.DevicePhotoId) == false).ToArray();
            if(deleteData.Any() == false)
            {
                AppLog.Instance.Trace("写真情報削除：スルー →　該当データなし");
                return true;
            }
            var deleteDataList          = deleteData.Select(c => c.DevicePhotoId);
            if (deleteDataList == null || deleteDataList.Any() == false)
            {
                AppLog.Instance.Trace("写真情報削除：スルー");
                return true;
            }
            // アップロードされた写真をアルバムの対象にする
            var uploadedPhotoDataList = deleteData.ToArray();
            AppLog.Instance.Trace($"アップロード対象チェック：成功　削除数: {deleteDataList.Count()}");
            var requirementList       = photoMetaDataList.Where(c => uploadedPhotoList.Contains(applicationId + "_" + c.DevicePhotoId));

            // The local album is updated and saved before the server delete request, so these
            // changes stay even if that request fails: successful photos become
            // AddPhotoMetaDataList and the rest are removed from PhotoMetaDataList.
            var album                 = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            album.AddPhotoMetaDataList = requirementList?.ToList();
            foreach (var deletePhoto in uploadedPhotoDataList)
            {
                album.PhotoMetaDataList.Remove(deletePhoto);
            }
            TempAlbumInfoAccessor.Instance.UpdateAlbum(album);
            TempAlbumInfoAccessor.Instance.SaveAlbum();

            var response              = mAccessor.PostDeletePhotoData(deleteDataList.ToArray());
            // True requires both a passing CheckResponse and DeleteResult, and it lets
            // ThumbnailUploadAsync continue to the 100% report and AllCompleted.
            if (response.CheckResponse() && response.DeleteResult)
            {
                AppLog.Instance.Trace("写真情報削除：成功");
                return true;
            }
            else
            {
                AppLog.Instance.Error($"写真情報削除：失敗 {response.Code}");
                return false;
            }
        }
   }
}
