/*
 * Filters candidate photo files, builds metadata for them in parallel, and produces JPEG
 * thumbnails, feeding each photo's path pair into a blocking upload queue. A run starts at one of
 * the two public methods, which reset the shared bags and counters. CheckImageItem then filters
 * the paths, CreateMetaDataList fills the metadata bag, and the earliest and latest photos by Exif
 * time get thumbnails made at once. Other photos either reuse an existing thumbnail or are parked
 * as resize items, and AddCheckedCount completes the queue once every photo is counted. A
 * background task waits for the queue to finish, then CreateThumbnailTaskAsync resizes the parked
 * items and removes failed photos from the album being edited.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using YALog;
using YAHomeWindows.Model;
using ImageLibWrapper;
using YAHomeWindows.Accessor;
using YAHomeWindows.Utility;
using YAHomeWindows.Helper.Creater;

namespace YAHomeWindows.Helper
{
    #region ImageProcessor
    /// <summary>
    /// イメージプロセッサ
    /// </summary>
    public class ImageProcessor : IDisposable
    {
        #region メンバ変数

        /// <summary>処理時間計測用StopWatchインスタンス</summary>
        private readonly Stopwatch mStopwatch = new Stopwatch();

        /// <summary>
        /// Path pairs (original and thumbnail) of every photo that reached
        /// CreateThumbnailImageFileAsync; reset at the start of each run.
        /// </summary>
        private ConcurrentBag<ImagePathData> mImagePathDataList;

        /// <summary>
        /// Metadata for every file that passed CheckImageItem and for which ImageHelper returned
        /// non-null; its count is the target that mCheckedCount and mThumbnailCount are compared
        /// against.
        /// </summary>
        private ConcurrentBag<PhotoMetaData> mPhotoMetaDataList;
        /// <summary>
        /// Device photo IDs whose thumbnail could not be made; CreateThumbnailTaskAsync drains it
        /// and removes matching entries from the album being edited.
        /// </summary>
        private ConcurrentBag<string> mFailedDevicePhotoIdList;

        /// <summary>
        /// Photo IDs of metadata not returned in the uploader's target list; a photo listed here
        /// that already has a thumbnail is not put on the upload queue. It stays empty in the
        /// folder-select path.
        /// </summary>
        private ConcurrentBag<string> mUploadTargetPhotoIdList;

        /// <summary>アップロードキュー</summary>
        private BlockingCollection<ImagePathData> mUploadQueue;


        /// <summary>
        /// Photos whose handling is finished; when it reaches the metadata count, AddCheckedCount
        /// completes the upload queue, which lets the consumer task move on to the resize batch.
        /// </summary>
        private int mCheckedCount;

        /// <summary>
        /// Photos that already had a thumbnail on disk; when all of them did, the album is flagged
        /// as having thumbnails without waiting for the resize batch.
        /// </summary>
        private int mThumbnailCount;

        /// <summary>
        /// Non-priority photos without a thumbnail, held back until the queue completes and then
        /// resized by CreateThumbnailTaskAsync.
        /// </summary>
        private ConcurrentBag<ResizeImageItem> mResizeImageItemCollection;

        /// <summary>
        /// Created on first use inside a run and then reused by later runs on the same instance;
        /// its token goes to the non-priority Parallel.ForEach.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;

        #endregion

        #region パブリック メソッド


        /// <summary>
        /// サムネイル作成とアップロード
        /// </summary>
        /// <param name="targetPathList">対象ファイルパス一覧</param>
        /// <returns>メタ情報一覧</returns>
        public async Task<List<PhotoMetaData>> CreateThumbnailImageAsync(string[] targetPathList)
        {
            // Each run replaces the shared bags and counters, so two runs on one instance at the
            // same time would write into the same state.
            mImagePathDataList = new ConcurrentBag<ImagePathData>();
            mPhotoMetaDataList = new ConcurrentBag<PhotoMetaData>();
            mFailedDevicePhotoIdList = new ConcurrentBag<string>();
            mUploadTargetPhotoIdList = new ConcurrentBag<string>();
            this.mCheckedCount = 0;
            this.mThumbnailCount = 0;
            // An empty array skips all work and yields an empty list.
            if (targetPathList.Length != 0)
            {
                await CreateThumbnailImageAndUploadAsync(targetPathList).ConfigureAwait(false);
            }
            // The snapshot is taken when the awaited part finishes; the queue consumer and the
            // deferred resize batch run on a task that is started but not awaited, so thumbnails
            // may still be in progress, and their end is signalled through
            // TempAlbumInfoAccessor.Instance.IsThumbnailCreated.
            var metaList = mPhotoMetaDataList.ToList();
            return metaList;
        }

        /// <summary>
        /// サムネイル作成とアップロード フォルダ選択画面用
        /// </summary>
        /// <param name="targetPathList">対象ファイルパス一覧</param>
        /// <returns>メタ情報一覧</returns>
        public async Task<List<PhotoMetaData>> CreateThumbnailImageAsyncForFolderSelectPage(string[] targetPathList)
        {
            // Same reset as CreateThumbnailImageAsync; this entry differs in calling the
            // folder-select variant, which does not consult the uploader and so leaves
            // mUploadTargetPhotoIdList empty.
            mImagePathDataList = new ConcurrentBag<ImagePathData>();
            mPhotoMetaDataList = new ConcurrentBag<PhotoMetaData>();
            mFailedDevicePhotoIdList = new ConcurrentBag<string>();
            mUploadTargetPhotoIdList = new ConcurrentBag<string>();
            this.mCheckedCount = 0;
            this.mThumbnailCount = 0;
            if (targetPathList.Length != 0)
            {
                await CreateThumbnailImageAndUploadAsyncForFolderSelectPage(targetPathList).ConfigureAwait(false);
            }
            // As with the other entry, this list can be returned before the deferred thumbnails
            // are written.
            return mPhotoMetaDataList.ToList();
        }


        #endregion


        #region プライベート メソッド


        /// <summary>非同期サムネイル作成とアップロード実行</summary>
        private async Task CreateThumbnailImageAndUploadAsync(string[] targetPathList)
        {
            // アップロードキューは作りなおし
            this.mUploadQueue = new BlockingCollection<ImagePathData>();

            // Recreated per run so items parked by an earlier run are not resized again.
            mResizeImageItemCollection = new ConcurrentBag<ResizeImageItem>();
            //メタ情報作成&未作成サムネイルリスト作成&アップロードリクエスト

            var filteredPathList = new List<string>();

            // アップロード対象（印刷可能な画像）をフィルタリング
            foreach (var path in targetPathList)
            {
                // Keeps only readable, accepted-extension, printable images whose size and aspect
                // ratio fit the configured ranges.
                if (CheckImageItem(path))
                {
                    filteredPathList.Add(path);
                }
            }
            // Nothing accepted means no metadata, no queue consumer and no resize batch; the
            // caller then gets an empty list.
            if (filteredPathList.Count == 0)
            {
                return;
            }
            // アップロード処理
            var uploader = new ThumbnailUploader();

            //画像情報の取得の前にExifの日付情報がない場合はファイルの作成日を代入
            LogDataCreater.SetPhotoInfoList();

            // Metadata is built in parallel up to the configured ParallelNumber; a failed file is
            // only logged and left out of the metadata bag, so every later count covers just the
            // successfully parsed photos.
            await Task.Run(() =>
            {
                // 撮影時刻、カメラ名、Exif日付時刻をフィルタリングし、
                // 監視対象一覧に追加（日付/カメラ別リスト）
                Parallel.ForEach(filteredPathList,
                    new ParallelOptions { MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber },
                    filePath =>
                    {
                        CreateMetaDataList(filePath);
                    }

                );
            }).ConfigureAwait(false);


            // DBにすでに登録されているものを除外したリストを作る
            var targetList = uploader.GetUploadTargetList(mPhotoMetaDataList.ToList());
            // A null result from the uploader skips this filtering, leaving
            // mUploadTargetPhotoIdList empty so every photo with an existing thumbnail is queued.
            if (targetList != null)
            {
                await Task.Run(() =>
                {
                    // Metadata entries that are not in the uploader's list; their IDs are
                    // collected so CreateThumbnailImageFileAsync does not put them on the queue.
                    var processSkipList = mPhotoMetaDataList.Except(targetList);
                    if (processSkipList != null && 0 < processSkipList.Count())
                    {
                        Parallel.ForEach(processSkipList,
                    new ParallelOptions { MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber },
                    thumbnailPath =>
                    {
                        mUploadTargetPhotoIdList.Add(thumbnailPath.PhotoId);
                    }
                    );
                    }
                }).ConfigureAwait(false);
            }

            // アップロード先が一番左
            PhotoMetaData startData = mPhotoMetaDataList.OrderBy(m => m.PhotoId).OrderBy(m => m.ExifDateTime).FirstOrDefault();
            // OrderBy is a stable sort, so the chain above orders by ExifDateTime with PhotoId
            // breaking ties; an empty metadata bag gives null and ends the run before any
            // thumbnail work.
            if (startData == null)
            {
                return;
            }
            //startDataのアップロードキューへの追加
            await CreateThumbnailImageFileAsync(startData, true);
            // アップロード先が一番右
            var endData = mPhotoMetaDataList.OrderBy(m => m.PhotoId).OrderByDescending(m => m.ExifDateTime).FirstOrDefault();
            // 一番右がもし一番左なら削除
            if (string.Compare(startData.PhotoId, endData.PhotoId, StringComparison.Ordinal) == 0)
            {
                // When the earliest and latest photos share a PhotoId, as with a single photo,
                // endData is cleared so the photo is not processed twice and the filter below
                // excludes only startData.
                endData = null;
            }
            else
            {
                //endDateのアップロードキューへの追加
                await CreateThumbnailImageFileAsync(endData, true);
            }

            // startDataとendData以外のアップロードキューへの追加
            var notPriorityPhotoMetaDataList = mPhotoMetaDataList.Where(m => m != startData && m != endData);

            //アップロードキューに登録された順にアップロードを開始
            await Task.Run(() =>
            {
                // The token source is made once per instance and kept for later runs.
                if (mCancellationTokenSource == null)
                {
                    AppLog.Instance.Trace("○○○○ mCancellationTokenSource is null");
                    mCancellationTokenSource = new CancellationTokenSource();
                }
                // Non-priority photos are capped by the separate UploadThumbnailParallelNumber
                // setting rather than ParallelNumber.
                var po = new ParallelOptions
                {
                    MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.UploadThumbnailParallelNumber,
                    CancellationToken = mCancellationTokenSource.Token
                };

                // Each call runs with isPriority false: an existing thumbnail is queued directly,
                // otherwise the photo is parked in mResizeImageItemCollection and queued. That
                // path has no await that yields, so each call has finished its queueing before the
                // lambda returns.
                Parallel.ForEach(notPriorityPhotoMetaDataList, po,
                    photoMetaDataTemp =>
                    {
                        CreateThumbnailImageFileAsync(photoMetaDataTemp, false);

                    });
            }).ConfigureAwait(false);
            // キューから画像情報を取出しアップロードリクエストAdd（完成後に追加したいので非同期）
            Task.Factory.StartNew(async () =>
            {
                // IsCompleted turns true only after AddCheckedCount has called CompleteAdding and
                // the queue is empty, so this loop keeps draining until every photo has been
                // counted.
                while (!mUploadQueue.IsCompleted)
                {
                    var list = new List<ImagePathData>();
                    bool result = false;
                    do
                    {
                        // Breaking out when the queue is momentarily empty keeps TryTake from
                        // blocking, and the outer loop checks IsCompleted again.
                        if (mUploadQueue.Count <= 0)
                        {
                            break;
                        }
                        ImagePathData imagePathData;
                        // A timeout of -1 waits without limit; TryTake returns false only once
                        // adding is complete and the queue is empty.
                        result = mUploadQueue.TryTake(out imagePathData, -1);
                        if (result)
                        {
                            // Taken items gather in a list local to one pass of the outer loop.
                            list.Add(imagePathData);
                        }
                        else
                        {
                            AppLog.Instance.Trace("uploadTask mUploadQueue.TryTakeに失敗");
                        }
                    } while (result);
                }
                // アップロード完了
                mUploadQueue.Dispose();

                // Deferred resizing starts only here, after the queue has completed and been
                // disposed, so all parked non-priority thumbnails are built in one batch.
                await CreateThumbnailTaskAsync();

            });
        }



        #region フォルダ選択ページ用
        /// <summary>非同期サムネイル作成とアップロード実行</summary>
        private async Task CreateThumbnailImageAndUploadAsyncForFolderSelectPage(string[] targetPathList)
        {
            // アップロードキューは作りなおし
            this.mUploadQueue = new BlockingCollection<ImagePathData>();

            // Recreated per run, as in the main variant.
            mResizeImageItemCollection = new ConcurrentBag<ResizeImageItem>();
            //メタ情報作成&未作成サムネイルリスト作成&アップロードリクエスト

            var filteredPathList = new List<string>();

            // アップロード対象（印刷可能な画像）をフィルタリング
            foreach (var path in targetPathList)
            {
                if (CheckImageItem(path))
                {
                    filteredPathList.Add(path);
                }
            }
            if (filteredPathList.Count == 0)
            {
                return;
            }
            // アップロード処理
            var uploader = new ThumbnailUploader();

            //画像情報の取得の前にExifの日付情報がない場合はファイルの作成日を代入
            LogDataCreater.SetPhotoInfoList();

            // No uploader lookup follows this step, so photos with an existing thumbnail all go on
            // the queue.
            await Task.Run(() =>
            {
                // 撮影時刻、カメラ名、Exif日付時刻をフィルタリングし、
                // 監視対象一覧に追加（日付/カメラ別リスト）
                Parallel.ForEach(filteredPathList,
                    new ParallelOptions { MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber },
                    filePath =>
                    {
                        CreateMetaDataList(filePath);
                    }

                );
            }).ConfigureAwait(false);

            // アップロード先が一番左
            PhotoMetaData startData = mPhotoMetaDataList.OrderBy(m => m.PhotoId).OrderBy(m => m.ExifDateTime).FirstOrDefault();
            //startDataのアップロードキューへの追加
            await CreateThumbnailImageFileAsync(startData, true);
            // アップロード先が一番右
            var endData = mPhotoMetaDataList.OrderBy(m => m.PhotoId).OrderByDescending(m => m.ExifDateTime).FirstOrDefault();
            // 一番右がもし一番左なら削除
            if (string.Compare(startData.PhotoId, endData.PhotoId, StringComparison.Ordinal) == 0)
            {
                // Clearing endData keeps a single photo from being made twice; only startData is
                // then excluded below.
                endData = null;
            }
            else
            {
                //endDateのアップロードキューへの追加
                await CreateThumbnailImageFileAsync(endData, true);
            }

            // startDataとendData以外のアップロードキューへの追加
            var notPriorityPhotoMetaDataList = mPhotoMetaDataList.Where(m => m != startData && m != endData);

            //アップロードキューに登録された順にアップロードを開始
            await Task.Run(() =>
            {
                if (mCancellationTokenSource == null)
                {
                    AppLog.Instance.Trace("○○○○ mCancellationTokenSource is null");
                    mCancellationTokenSource = new CancellationTokenSource();
                }
                // The cap comes from UploadThumbnailParallelNumber and the token from the shared
                // cancellation source, as in the main variant.
                var po = new ParallelOptions
                {
                    MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.UploadThumbnailParallelNumber,
                    CancellationToken = mCancellationTokenSource.Token
                };

                Parallel.ForEach(notPriorityPhotoMetaDataList, po,
                    photoMetaDataTemp =>
                    {
                        CreateThumbnailImageFileAsync(photoMetaDataTemp, false);

                    });
            }).ConfigureAwait(false);
            // キューから画像情報を取出しアップロードリクエストAdd（完成後に追加したいので非同期）
            Task.Factory.StartNew(async () =>
            {
                // Same drain loop as the main variant; it ends only when the queue is both
                // complete and empty.
                while (!mUploadQueue.IsCompleted)
                {
                    var list = new List<ImagePathData>();
                    bool result = false;
                    do
                    {
                        if (mUploadQueue.Count <= 0)
                        {
                            break;
                        }
                        ImagePathData imagePathData;
                        result = mUploadQueue.TryTake(out imagePathData, -1);
                        if (result)
                        {
                            list.Add(imagePathData);
                        }
                        else
                        {
                            AppLog.Instance.Trace("uploadTask mUploadQueue.TryTakeに失敗");
                        }
                    } while (result);
                }
                // アップロード完了
                mUploadQueue.Dispose();

                // The parked resize items are processed only after the queue has been disposed.
                await CreateThumbnailTaskAsync();

            });
        }
        #endregion

        /// <summary>
        /// サムネイル作成・アップロード Task
        /// </summary>
        /// <returns></returns>
        private async Task<bool> CreateThumbnailTaskAsync()
        {
            // Stays true; individual failures are recorded in mFailedDevicePhotoIdList and the log
            // instead of in the return value.
            bool funcResult = true;

            await Task.Run(async () =>
            {
                // Enumerating the bag walks a snapshot, so the body runs once per item present at
                // the start; each pass takes whichever item TryTake returns, not necessarily the
                // enumerated one, so by the end the bag is drained.
                Parallel.ForEach(mResizeImageItemCollection,
                    new ParallelOptions { MaxDegreeOfParallelism = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber },
                    async (resizeImage) =>
                    {
                        ResizeImageItem resizeImageItem;
                        if (mResizeImageItemCollection.TryTake(out resizeImageItem))
                        {
                            AIP_ImageInfo imageInfo = resizeImageItem.ImageInfo;
                            int ret = -1;

                            // Images already upright (Exif orientation 1) are resized straight
                            // into the JPEG file at quality 85; all others, including images
                            // without Exif, take the buffer path that can rotate.
                            if (imageInfo.hasExif && imageInfo.exif.orientation.value == 1)
                            {
                                ret = await CreateThumbnailWithQualityAsync(resizeImageItem.ImageInfo, resizeImageItem.SrcImageFile, resizeImageItem.DstImageFile, resizeImageItem.ImagePathData);
                            }
                            else
                            {
                                ret = await CreateThumbnailAsync(resizeImageItem.ImageInfo, resizeImageItem.SrcImageFile, resizeImageItem.DstImageFile, resizeImageItem.ImagePathData);
                            }

                            // A nonzero code is only logged here; the failing method has already
                            // recorded the device photo ID.
                            if (ret != 0)
                            {
                                AppLog.Instance.Error(string.Format(">>>>> CreateThumbnailAsync ■■■■ funcResult:{0} DST:{1}",
                                    ret, resizeImageItem.DstImageFile));
                            }

                        }
                    });

                // Failed photos are removed from the album being edited, matched by DevicePhotoId,
                // and the edited list is then assigned back.
                if (mFailedDevicePhotoIdList.Count > 0)
                {
                    var metaList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;

                    while (!mFailedDevicePhotoIdList.IsEmpty)
                    {
                        string failedDevicePhotoId;
                        if (mFailedDevicePhotoIdList.TryTake(out failedDevicePhotoId))
                        {
                            var failedTarget = metaList.Find(x => x.DevicePhotoId == failedDevicePhotoId);
                            metaList.Remove(failedTarget);
                        }
                    }
                    TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = metaList;
                }

                // Set after the batch whether or not any item failed, marking that thumbnail work
                // for this run is over.
                TempAlbumInfoAccessor.Instance.IsThumbnailCreated = true;

            });

            return funcResult;
        }

        /// <summary>
        /// サムネイル作成
        /// </summary>
        /// <param name="imageInfo"></param>
        /// <param name="srcImageFile"></param>
        /// <param name="dstImageFile"></param>
        /// <param name="imagePathData"></param>
        /// <returns>処理結果</returns>
        private async Task<int> CreateThumbnailAsync(AIP_ImageInfo imageInfo, string srcImageFile, string dstImageFile, ImagePathData imagePathData)
        {
            int funcResult = -1;
            // Target size comes from ImageHelper based on the source dimensions; the resize
            // request asks for exactly that width and height.
            Size tumbSize = ImageHelper.GetThumbnailSize((int)imageInfo.width, (int)imageInfo.height);
            AIP_Resize resize = new AIP_Resize
            {
                type = AIP_ResizeType.Size,
                width = (UInt32)tumbSize.Width,
                height = (UInt32)tumbSize.Height,
            };

            // A memory-type image makes the resize write raw pixels into Buf instead of a file, so
            // the result can still be rotated before it is saved.
            AIP_Image tmpImage = new AIP_Image
            {
                Type = AIP_ImageType.AIP_IMAGE_TYPE_MEM,   // バッファのままにする
                Height = resize.height,
                Width = resize.width,
                Buf = IntPtr.Zero,
            };
            IntPtr dstPtr = IntPtr.Zero;
            IntPtr tempPtr = IntPtr.Zero;

            try
            {
                // Three bytes per pixel for 24-bit RGB; for example a 160 x 120 thumbnail needs
                // 160 * 120 * 3 = 57,600 bytes. The value is capped at Int32.MaxValue because
                // AllocCoTaskMem takes an int.
                UInt32 t = resize.width * resize.height * 3; //ピクセルバイト数。RBG24なので3bppでOK
                int tSize = (int)((t > Int32.MaxValue) ? Int32.MaxValue : t);

                // bufに書き込みができるように、ポインタ領域とバグりやすい型の変換をしておく

                dstPtr = Marshal.AllocCoTaskMem(tSize);
                tmpImage.Buf = dstPtr;


                // リサイズ実行
                funcResult = SDKC_BPWrapper.AIPBP_ResizeImageFast(
                    srcImageFile,
                    ref tmpImage,
                    ref resize);

                // Any nonzero return code counts as failure; the device photo ID is recorded so
                // the photo is later removed from the album.
                if (funcResult != 0)
                {
                    AppLog.Instance.Error(string.Format("■[1]AIPBP_ResizeImageFast - funcResult:{0} DST:{1}",
                        funcResult, dstImageFile));
                    this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                    return funcResult;
                }

                // 回転
                if (imageInfo.hasExif && imageInfo.exif.orientation.value != 1)
                {
                    // The rotation source is a second buffer of the same size and format, because
                    // the edit writes its result back into tmpImage's buffer.
                    AIP_Image srcImage = new AIP_Image
                    {
                        Type = tmpImage.Type,
                        MemFormat = tmpImage.MemFormat,
                        Height = tmpImage.Height,
                        Width = tmpImage.Width,
                        Buf = IntPtr.Zero,
                    };

                    tempPtr = Marshal.AllocCoTaskMem(tSize);
                    srcImage.Buf = tempPtr;

                    // Marshal.AllocCoTaskMemの退避メモリから読み出して
                    byte[] read = new byte[tSize];
                    // Copies the resized pixels through a managed array into the working buffer,
                    // leaving dstPtr free to receive the rotated output.
                    Marshal.Copy(tmpImage.Buf, read, 0, tSize);

                    // 作業用メモリに書き込み
                    Marshal.Copy(read, 0, srcImage.Buf, tSize);

                    // 回転
                    AIP_EditParam additionalParam = new AIP_EditParam
                    {
                        rotation = ExifUtil.GetRotationType(imageInfo.exif.orientation.value),
                    };

                    // A 90 or 270 degree turn swaps the dimensions, for example 160 x 120 becomes
                    // 120 x 160; the pixel count, and so the buffer size, stays the same.
                    if (additionalParam.rotation == AIP_RotationType.AIP_ROTATION_TYPE_090 ||
                        additionalParam.rotation == AIP_RotationType.AIP_ROTATION_TYPE_270)
                    {
                        tmpImage.Width = srcImage.Height;
                        tmpImage.Height = srcImage.Width;
                    }

                    funcResult = SDKC_BPWrapper.AIPBP_EditImage(
                    ref srcImage,   // 回転前
                    ref tmpImage,     // 回転後焼き込み
                    ref additionalParam);

                    // A failed rotation returns early like a failed resize; the finally block
                    // still frees both buffers.
                    if (funcResult != 0)
                    {
                        AppLog.Instance.Error(string.Format("■[2]AIPBP_EditImage - funcResult:{0} DST:{1}",
                            funcResult, dstImageFile));
                        this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                        return funcResult;
                    }

                    // 所有権持ってるので抜ける前に解放
                    srcImage.Buf = IntPtr.Zero;
                }

                // A missing original date is filled with the file's creation time in the Exif
                // colon layout of year:month:day hour:minute:second.
                if (String.IsNullOrEmpty(imageInfo.exif.dateTimeOriginal.value))
                {
                    // 作成時間を代用する
                    imageInfo.exif.dateTimeOriginal.value = File.GetCreationTime(srcImageFile).ToString("yyyy:MM:dd HH:mm:ss");
                    imageInfo.exif.dateTimeOriginal.isValid = true;
                }

                // 向き情報を戻して保存
                imageInfo.exif.orientation.value = 1;
                // Orientation is reset to 1 because any rotation is already applied to the pixels;
                // keeping the old value would make viewers rotate the thumbnail a second time.
                imageInfo.exif.orientation.isValid = true;

                // サイズ情報をExifに反映
                imageInfo.exif.imageWidth.value = tmpImage.Width;
                // The Exif size fields come from tmpImage, which already holds the swapped
                // dimensions after a 90 or 270 degree turn.
                imageInfo.exif.imageWidth.isValid = true;
                imageInfo.exif.imageLength.value = tmpImage.Height;
                imageInfo.exif.imageLength.isValid = true;


                // 保存
                funcResult = SDKC_BPWrapper.AIPBP_SaveImage(
                    ref tmpImage,
                    dstImageFile,
                    AIP_FileFormat.Jpeg,
                    ref imageInfo.exif,
                    ref imageInfo.gps);

                // A save failure is recorded the same way as the resize and rotation failures.
                if (funcResult != 0)
                {
                    AppLog.Instance.Error(string.Format("■[3]AIPBP_SaveImage - funcResult:{0} DST:{1}",
                            funcResult, dstImageFile));
                    this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                    return funcResult;
                }

                // ファイル保存されたので解放する
                tmpImage.Buf = IntPtr.Zero;
                funcResult = 0;
            }
            catch (System.Exception e)
            {
                // An exception is treated like a failed return code: logged, recorded by device
                // photo ID, and reported as -1.
                AppLog.Instance.Error(e, "■サムネイル作成に失敗 DST:" + dstImageFile);
                this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                funcResult = -1;
            }
            finally
            {
                // 開放忘れを防止
                if (dstPtr != IntPtr.Zero)
                {
                    // Both unmanaged buffers are freed here on every exit path, including the
                    // early returns inside the try block.
                    Marshal.FreeCoTaskMem(dstPtr);
                }

                // 開放忘れを防止
                if (tempPtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(tempPtr);
                }
            }

            return funcResult;
        }

        /// <summary>
        /// サムネイル作成 AIPBP_ResizeImageFastWithQualityを使用
        /// </summary>
        /// <param name="imageInfo"></param>
        /// <param name="srcImageFile"></param>
        /// <param name="dstImageFile"></param>
        /// <param name="imagePathData"></param>
        /// <returns></returns>
        private async Task<int> CreateThumbnailWithQualityAsync(AIP_ImageInfo imageInfo, string srcImageFile, string dstImageFile, ImagePathData imagePathData)
        {
            int funcResult;
            try
            {
                Size tumbSize = ImageHelper.GetThumbnailSize((int)imageInfo.width, (int)imageInfo.height);
                AIP_Resize resize = new AIP_Resize
                {
                    type = AIP_ResizeType.Size,
                    width = (UInt32)tumbSize.Width,
                    height = (UInt32)tumbSize.Height,
                };

                // A file-type target makes the library write the JPEG straight to dstImageFile, so
                // no buffer is allocated and no Exif fields are rewritten in this method.
                AIP_Image tmpImage = new AIP_Image
                {
                    Type = AIP_ImageType.AIP_IMAGE_TYPE_FILE,
                    File = dstImageFile,
                    FileFormat = AIP_FileFormat.Jpeg,
                    Width = resize.width,
                    Height = resize.height,
                };

                // リサイズ実行
                funcResult = SDKC_BPWrapper.AIPBP_ResizeImageFastWithQuality(
                    srcImageFile,
                    ref tmpImage,
                    ref resize,
                    85);

                // Any nonzero code is a failure and the device photo ID is recorded for removal
                // from the album.
                if (funcResult != 0)
                {
                    AppLog.Instance.Error(string.Format("■[1]AIPBP_ResizeImageFastWithQuality - funcResult:{0} DST:{1}",
                        funcResult, dstImageFile));
                    this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                    return funcResult;
                }


                funcResult = 0;
            }
            catch (System.Exception e)
            {
                AppLog.Instance.Error(e, "■サムネイル作成に失敗 DST:" + dstImageFile);
                this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                funcResult = -1;
            }

            return funcResult;
        }

        /// <summary>
        /// サムネイル作成
        /// </summary>
        /// <param name="photoMetaData"></param>
        /// <param name="isPriority"></param>
        /// <returns>処理結果のタスク</returns>
        private async Task CreateThumbnailImageFileAsync(PhotoMetaData photoMetaData, bool isPriority)
        {
            try
            {
                var originalFilePath = photoMetaData.OriginalFilePath;
                bool existThumbnail;

                // サムネイル保存先
                string thumbnailFilePath;
                //サムネイルが作成されているかで（作成されているなら True）
                existThumbnail = ThumbnailHelper.IsExistThumbnailImage(originalFilePath, out thumbnailFilePath);

                // Every photo gets a path pair entry, whether or not its thumbnail already exists.
                var imagePathData = new ImagePathData(originalFilePath, thumbnailFilePath);
                mImagePathDataList.Add(imagePathData);

                //サムネイルが作成されていればアップロードキューに追加
                if (existThumbnail)
                {
                    // Photos whose ID is in mUploadTargetPhotoIdList are not queued, yet they are
                    // still counted as checked below.
                    if (!this.mUploadTargetPhotoIdList.Contains(photoMetaData.PhotoId))
                    {
                        mUploadQueue.Add(imagePathData);
                    }
                    // 対象サムネイル作成済みでアップロードリストにまだないので一覧に入れておく
                    AddCheckedCount();
                    Interlocked.Increment(ref mThumbnailCount);

                    // Example: with 4 photos that all have thumbnails, the fourth increment brings
                    // the count to 4 and the album is flagged right away.
                    if (mThumbnailCount >= mPhotoMetaDataList.Count)
                    {
                        TempAlbumInfoAccessor.Instance.IsThumbnailCreated = true;
                    }
                }
                else
                {
                    //サムネイルが作成できていない画像に対してサムネイルの作成を呼び出す
                    await CreateThumbnailJpegAsync(photoMetaData, imagePathData, isPriority);
                }
            }
            catch (System.Exception e)
            {
                // An exception still counts the photo as checked, so the queue can still reach
                // completion.
                AppLog.Instance.Error(e, "サムネイル画像作成失敗");
                AddCheckedCount();
            }


        }

        /// <summary>
        /// 確認済みアイテム数の更新
        /// または
        /// アップロードキューを完了にする
        /// </summary>
        private void AddCheckedCount()
        {
            // Increments first, then compares: with 3 photos the third call completes the queue.
            // The queue completes only through this call, so each photo has to be counted once
            // along whichever path it takes.
            Interlocked.Increment(ref mCheckedCount);
            if (mCheckedCount >= mPhotoMetaDataList.Count)
            {
                mUploadQueue.CompleteAdding();
            }
        }
        /// <summary>
        /// メタ情報作成
        /// </summary>
        /// <param name="originalImagePath">原本ファイルパス</param>
        private void CreateMetaDataList(string originalImagePath)
        {
            // Metadata is built from the original path and its computed thumbnail path; a null
            // result is only logged and the photo drops out of the run.
            string thumbnailPath = ThumbnailHelper.GetThumbnailImagePath(originalImagePath);
            PhotoMetaData photoMetaData = ImageHelper.CreatePhotoMetaData(originalImagePath, thumbnailPath);
            if (photoMetaData != null)
            {
                this.mPhotoMetaDataList.Add(photoMetaData);
                return;
            }

            // エラー
            AppLog.Instance.Error("●●●●メタ情報の作成に失敗しました。" +
                    "Original:" + originalImagePath + " Thumbnail:" + thumbnailPath + " ");
        }

        /// <summary>
        /// サムネイル作成しアップロードキューにメタ情報を入れる
        /// </summary>
        /// <param name="photoMetaData"></param>
        /// <param name="imagePathData"></param>
        /// <param name="isPriority"></param>
        private async Task CreateThumbnailJpegAsync(PhotoMetaData photoMetaData, ImagePathData imagePathData, bool isPriority)
        {
            AIP_ImageInfo imageInfo = new AIP_ImageInfo();

            //画像情報を取得してイメージ情報に入れる
            if (SDKC_BPWrapper.AIPBP_GetImageInfo(photoMetaData.OriginalFilePath, ref imageInfo) == 0)
            {
                // Priority photos (the earliest and latest) are resized at once and then queued
                // whatever the result; all others are deferred through ResizeImageAsync.
                if (isPriority)
                {
                    // サムネイル作成結果分岐
                    int ret = await CreateThumbnailAsync(imageInfo,
                        photoMetaData.OriginalFilePath,
                        photoMetaData.ThumbnailFilePath,
                        imagePathData).ConfigureAwait(false); ;

                    mUploadQueue.Add(imagePathData);
                    AddCheckedCount();
                }
                else
                {
                    //サムネイル作成
                    int ret = await ResizeImageAsync(imageInfo,
                            photoMetaData.OriginalFilePath,
                            photoMetaData.ThumbnailFilePath,
                            imagePathData).ConfigureAwait(false);
                }
            }
            else
            {
                AppLog.Instance.Trace("●●●●画像情報取得に失敗...");
                this.mFailedDevicePhotoIdList.Add(imagePathData.GetDevicePhotoId());
                AddCheckedCount();
            }
        }


        /// <summary></summary>
        private async Task<int> ResizeImageAsync(AIP_ImageInfo imageInfo, string srcImageFile, string dstImageFile, ImagePathData imagePathData)
        {
            // Parks the work item, queues the path pair immediately and counts the photo; the
            // resize itself happens later in CreateThumbnailTaskAsync, so the returned 0 does not
            // mean a thumbnail exists yet.
            int ret = 0;
            ResizeImageItem resizeImage = new ResizeImageItem(imageInfo, srcImageFile, dstImageFile, imagePathData);
            mResizeImageItemCollection.Add(resizeImage);
            mUploadQueue.Add(imagePathData);

            AddCheckedCount();
            return ret;
        }


        /// <summary>
        /// 次処理用の画像チェック
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool CheckImageItem(string filePath)
        {
            bool isCheck = false;
            try
            {
                // Checks stop at the first rejection, each logging its reason before returning
                // false.
                if (!DirectoryUtil.CheckFileAccess(filePath))
                {
                    AppLog.Instance.Error("●ファイルアクセスエラー filePath:" + filePath);
                    return false;
                }

                //ファイルの拡張子チェック
                if (!ImageHelper.CkeckFileExtension(filePath))
                {
                    AppLog.Instance.Error("●ファイル種類エラー filePath:" + filePath);
                    return false;
                }

                //印刷可能ファイル名をチェック
                if (!DirectoryUtil.IsPrintableJpeg(filePath))
                {
                    AppLog.Instance.Error("●印刷不可ファイルエラー filePath:" + filePath);
                    return false;
                }

                // 画像サイズ取得
                Size size = ImageUtil.GetSize(filePath);
                int imageWidth = size.Width;
                int imageHeight = size.Height;

                // 画像サイズ最小最大チェック
                Range range = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ImageSize;

                // Width and height are each checked against the same Min and Max; both limits are
                // inclusive, so a side equal to Min or Max passes.
                if (imageWidth < range.Min)
                {
                    AppLog.Instance.Error(string.Format("●画像サイズ最小値 未満エラー W:{0} filePath:{1}",
                        imageWidth, filePath));
                    return false;
                }
                if (imageHeight < range.Min)
                {
                    AppLog.Instance.Error(string.Format("●画像サイズ最小値 未満エラー H:{0} filePath:{1}",
                        imageHeight, filePath));
                    return false;
                }
                if (range.Max < imageWidth)
                {
                    AppLog.Instance.Error(string.Format("●画像サイズ最大値 超過エラー W:{0} filePath:{1}",
                        imageWidth, filePath));
                    return false;
                }
                if (range.Max < imageHeight)
                {
                    AppLog.Instance.Error(string.Format("●画像サイズ最大値 超過エラー H:{0} filePath:{1}",
                        imageHeight, filePath));
                    return false;
                }

                // アスペクト比最小最大チェック
                double aspectRatio = (double)imageHeight / imageWidth;
                // The ratio is height divided by width: a 4000 x 3000 landscape image gives 0.75,
                // and the same image held in portrait gives about 1.33.
                RangeD aspectRange = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.AspectRatio;

                if (aspectRatio < aspectRange.Min)
                {
                    AppLog.Instance.Error(string.Format("●画像アスペクト比 未満エラー" +
                        "Aspect Ratio:{0}' filePath='{1}'", aspectRange, filePath));
                    return false;
                }

                if (aspectRange.Max < aspectRatio)
                {
                    AppLog.Instance.Error(string.Format("●画像アスペクト比 超過エラー " +
                        "Aspect Ratio:{0}' filePath='{1}'", aspectRange, filePath));
                    return false;
                }

                isCheck = true;
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (System.Exception ex)
            {
                AppLog.Instance.Error(ex, "イメージ項目チェック失敗");
            }

            // Any exception, including an access denial that is dropped without logging, leaves
            // isCheck false and the file is excluded.
            return isCheck;
        }


        /// <summary>
        /// StopWatchを再スタートするメソッドです。
        /// 処理時間計測用です。
        /// </summary>
        [Conditional("DEBUG")]
        private void __StartStopwatch()
        {
            // Because of Conditional("DEBUG"), calls to this method are left out of builds that do
            // not define DEBUG.
            mStopwatch.Restart();
        }

        /// <summary>
        /// StopWatchの計測を中断し、計測時間をAIPLOGに吐くメソッドです。
        /// 処理時間計測用です。
        /// </summary>
        [Conditional("DEBUG")]
        private void __StopStopwatch()
        {
            // Also compiled away without DEBUG; it logs the time elapsed since the last restart.
            mStopwatch.Stop();

            AppLog.Instance.Trace(string.Format("@@@@ TIME = '{0}' @@@@", mStopwatch.Elapsed));
        }
        #endregion
        #region IDisposable メンバ

        /// <summary>
        /// Releases nothing; the upload queue is disposed by the consumer task once it completes.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

    }
    #endregion
}
