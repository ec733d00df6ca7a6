/*
 * Adds photos chosen in a file dialog to the album being edited. It sends their metadata to the
 * server, uploads their thumbnails and waits for them to be analysed before notifying the browser
 * page. Start filters and converts the chosen files, appends the results to the temporary album,
 * saves it and posts the metadata. The finished thumbnail upload comes back as an event, which
 * starts the analysis watcher, and the watcher's event then calls the browser callback. The album
 * in mCurrentEditAlbum is shared between Start and the upload handlers, and most failure paths
 * roll the album back and report through that same callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// 後から写真追加の画像アップロード API 制御クラス
    /// </summary>
    public class AddPhotoController
    {
        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static AddPhotoController Instance { get { return mInstance; } }
        /// <summary>
        /// Single shared instance created once; the private constructor prevents other instances,
        /// so the uploader, watcher and album state are shared by every caller.
        /// </summary>
        private static readonly AddPhotoController mInstance = new AddPhotoController();
        private AddPhotoController()
        {
            mUploader = new ThumbnailUploader();
            mSingleAnalysisStatusWatcher = new SingleAnalysisStatusWatcher();
            // The watcher's completion event is wired once here, unlike the uploader events, so it
            // stays subscribed after Stop and across repeated Start calls.
            mSingleAnalysisStatusWatcher.SingleAnalysisComplete += SingleAnalysisStatusWatcher_SingleAnalysisComplete;
            mProcessor = new ImageProcessor();
        }

        /// <summary>
        /// サムネイル写真アップロード用Uploaderクラスのインスタンス
        /// </summary>
        private readonly ThumbnailUploader mUploader;

        /// <summary>
        /// 画像分析済みになったらイベント発行するWatcher
        /// </summary>
        private readonly SingleAnalysisStatusWatcher mSingleAnalysisStatusWatcher;

        /// <summary>
        /// ImageProcessorクラスのインスタンス
        /// </summary>
        private readonly ImageProcessor mProcessor;

        /// <summary>
        /// アルバム
        /// </summary>
        private AlbumInfo mCurrentEditAlbum;

        /// <summary>
        /// 制御の開始
        /// </summary>
        public async void Start()
        {
            // Snapshot of the album's photo list taken before anything is appended. Both the
            // failed metadata post and the catch block use it to restore the list, and it stays
            // null when there is no album or no list.
            PhotoMetaData[] originalMetaData = null;

            try
            {
                YALog.AppLog.Instance.Start(@"");

                // イベントハンドラの追加
                AddEventHandler();

                // 画像ダイアログで選択
                List<string> files = FileDialogUtil.SelectFiles();

                // Collects the paths whose metadata could be built; files for which
                // CreatePhotoMetaData returns null are left out and never reach thumbnail
                // creation.
                List<string> targetPathList = new List<string>();

                // ログ出力用に追加したPhotoInfoリスト生成
                LogDataCreater.SetPhotoInfoList();

                // 選択画像のアスペクト比をテーブルで取得しJPG、PNG形式か確認する
                foreach (var file in files)
                {
                    string thumbnailImagePath = ThumbnailHelper.GetThumbnailImagePath(file);
                    PhotoMetaData photoData = ImageHelper.CreatePhotoMetaData(file, thumbnailImagePath, null);

                    if (photoData != null)
                    {
                        targetPathList.Add(file);
                    }
                }

                string[] targetFilePath = targetPathList.ToArray();

                // The returned list holds the metadata of the photos that will actually be added,
                // so its count can be smaller than the number of files selected.
                var tempMetaData = await mProcessor.CreateThumbnailImageAsync(targetFilePath);

                // Compares against the number selected, not the filtered count, so files dropped
                // in the loop and files that failed thumbnail creation both count as rejected; an
                // empty selection shows no message at all.
                if (files.Count != 0 && files.Count != tempMetaData.Count)
                {
                    // 一部追加不可
                    if (tempMetaData.Count == 0)
                    {
                        // 追加不可
                        string message = Resources.ID007_00;
                        DialogController.Instance.ShowInfoDialog(message, ButtonType.OK);
                        YALog.AppLog.Instance.Trace(
                            string.Format("1:追加なし target:{0}-{1}",
                                            targetFilePath.Length, tempMetaData.Count));
                    }
                    else
                    {
                        // 一部追加可能
                        int count = files.Count - tempMetaData.Count;
                        // Example: 5 files selected and 3 converted, so the message is formatted
                        // with 2.
                        string message = string.Format(Resources.ID007_01, count);
                        DialogController.Instance.ShowInfoDialog(message, ButtonType.OK);
                        YALog.AppLog.Instance.Trace(
                            string.Format("2:一部追加 target:{0}-{1}",
                                            files.Count, tempMetaData.Count));
                    }
                }

                // 現在追加中のアルバム情報取得(空いてれば自分で取得)
                mCurrentEditAlbum = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;

                // Copies the references into an array so that the AddRange below does not change
                // the snapshot; the PhotoMetaData objects themselves are shared, not cloned.
                if (mCurrentEditAlbum?.PhotoMetaDataList != null)
                {
                    originalMetaData = new PhotoMetaData[mCurrentEditAlbum.PhotoMetaDataList.Count()];
                    mCurrentEditAlbum.PhotoMetaDataList.CopyTo(originalMetaData);
                }

                YALog.AppLog.Instance.Trace("CurrentEditAlbum AlbumId:" + mCurrentEditAlbum?.AlbumId);
                YALog.AppLog.Instance.Trace("UserSettings AlbumId:" + UserSettingsAccessor.Instance.Settings.AlbumId);

                // 共有
                if (UserSettingsAccessor.Instance.Settings.Share == true)
                {
                    YALog.AppLog.Instance.Trace("□後から追加：共有データ");

                    // アルバムがない場合（新規で追加された場合）
                    if (mCurrentEditAlbum == null)
                    {
                        YALog.AppLog.Instance.Trace("mCurrentEditAlbum == null");
                        // A shared album that does not exist locally yet is built from the ids in
                        // the user settings.
                        mCurrentEditAlbum = new AlbumInfo
                        {
                            ApplicationId = UserSettingsAccessor.Instance.Settings.ApplicationId,
                            AlbumId = UserSettingsAccessor.Instance.Settings.AlbumId
                        };
                    }
                }
                YALog.AppLog.Instance.Trace("ApplicationId:" + UserSettingsAccessor.Instance.Settings.ApplicationId);
                // The settings' ApplicationId always overrides the album's, while AlbumId is taken
                // from the settings only when the album has none.
                mCurrentEditAlbum.ApplicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;

                if (string.IsNullOrEmpty(mCurrentEditAlbum.AlbumId))
                {
                    YALog.AppLog.Instance.Trace("string.IsNullOrEmpty(mCurrentEditAlbum.AlbumId) == true");
                    mCurrentEditAlbum.AlbumId = UserSettingsAccessor.Instance.Settings.AlbumId;
                }
                // AddPhotoMetaDataList holds only this batch, and it is what the thumbnail
                // uploader and the analysis watcher work on; PhotoMetaDataList accumulates the
                // whole album.
                mCurrentEditAlbum.AddPhotoMetaDataList = tempMetaData;

                // 一時アルバム情報に紐付け
                if (mCurrentEditAlbum.PhotoMetaDataList == null)
                {
                    // カレントアルバムのフォトメタデータリストがヌルの場合
                    mCurrentEditAlbum.PhotoMetaDataList = new List<PhotoMetaData>();
                }
                // The album is saved with the new photos before the server is contacted, which is
                // why the failure paths below have to undo it.
                mCurrentEditAlbum.PhotoMetaDataList.AddRange(tempMetaData);
                TempAlbumInfoAccessor.Instance.UpdateAlbum(mCurrentEditAlbum);
                TempAlbumInfoAccessor.Instance.SaveAlbum();

                // 追加対象があればアップロード
                if (0 < tempMetaData.Count)
                {
                    // メタ情報送信
                    if (!await PostAddPhotoMetaAsync(mCurrentEditAlbum))
                    {
                        // 通信エラー
                        // 700APIに失敗した場合、ローカルデータを追加前に戻す
                        mCurrentEditAlbum.AddPhotoMetaDataList = new List<PhotoMetaData>();
                        // Restores the snapshot; when the album had no list before, this sets the
                        // list back to null.
                        mCurrentEditAlbum.PhotoMetaDataList = originalMetaData?.ToList();
                        TempAlbumInfoAccessor.Instance.UpdateAlbum(mCurrentEditAlbum);
                        TempAlbumInfoAccessor.Instance.SaveAlbum();

                        // Callbackイベント発行
                        SingleAnalysisStatusWatcher_SingleAnalysisComplete();
                        // Returning here skips the thumbnail upload; the finally block still ends
                        // the log.
                        return;
                    }

                    // サムネイルアップロード
                    // Uploaderを流用して後から写真追加もアップロード
                    // AddPhotoMetaDataを対象としてアップロードさせたいため、UploadPhotoAsyncは使用しない
                    UploadThumbnailImages(mCurrentEditAlbum);
                }
                else
                {
                    // Callbackイベント発行
                    SingleAnalysisStatusWatcher_SingleAnalysisComplete();
                }
            }
            catch (Exception ex)
            {
                // Catches any exception in Start, including ones thrown after an await, because
                // Start is async void and its caller cannot observe them.
                YALog.AppLog.Instance.Error(ex);
                // 例外発生時、データがあったらPhotoMetadataList を追加前に戻す
                if (mCurrentEditAlbum != null)
                {
                    mCurrentEditAlbum.AddPhotoMetaDataList = new List<PhotoMetaData>();
                }
                // The photo list is restored and saved only when the snapshot held at least one
                // photo; otherwise only the batch list is cleared.
                if(originalMetaData?.Length > 0)
                {
                    mCurrentEditAlbum.PhotoMetaDataList = originalMetaData?.ToList();
                    TempAlbumInfoAccessor.Instance.UpdateAlbum(mCurrentEditAlbum);
                    TempAlbumInfoAccessor.Instance.SaveAlbum();
                }

                // Callbackイベント発行
                SingleAnalysisStatusWatcher_SingleAnalysisComplete();
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// The uploader handlers are detached before the uploader is stopped, so an upload that
        /// ends afterwards no longer reaches this controller; the analysis watcher is not touched.
        /// </summary>
        public void Stop()
        {
            YALog.AppLog.Instance.Trace("◆◆◆◆ 後から写真追加制御を停止しました ◆◆◆◆");
            RemoveEventHandler();

            mUploader.Stop();
        }

        /// <summary>
        /// イベントハンドラの追加
        /// </summary>
        private void AddEventHandler()
        {
            if (mUploader != null)
            {
                // Removing before adding keeps exactly one subscription of each handler when Start
                // is called more than once.
                mUploader.AllCompleted -= new ThumbnailUploader.AllCompletedEventHandler(Uploader_AllCompleted);
                mUploader.AllCompleted += new ThumbnailUploader.AllCompletedEventHandler(Uploader_AllCompleted);
                mUploader.OnError -= new ThumbnailUploader.ErrorHandler(Uploader_OnError);
                mUploader.OnError += new ThumbnailUploader.ErrorHandler(Uploader_OnError);
            }
        }

        /// <summary>
        /// イベントハンドラの削除
        /// </summary>
        private void RemoveEventHandler()
        {
            if (mUploader != null)
            {
                mUploader.AllCompleted -= new ThumbnailUploader.AllCompletedEventHandler(Uploader_AllCompleted);
                mUploader.OnError -= new ThumbnailUploader.ErrorHandler(Uploader_OnError);
            }
        }

        /// <summary>
        /// メタ情報送信
        /// </summary>
        /// <param name="album"></param>
        /// <returns></returns>
        private async Task<bool> PostAddPhotoMetaAsync(AlbumInfo album)
        {
            // Returns the server result unchanged; this method only shows the dialog and logs on
            // failure, and Start does the rollback.
            bool ret = await WebApiController.Instance.PostAddPhotoMetaAsync(album);
            if (ret == false)
            {
                // エラーダイアログ表示
                string message = Resources.ID007_02;
                DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);

                YALog.AppLog.Instance.Error("通信エラーが発生しました。");
            }
            return ret;
        }

        /// <summary>
        /// サムネイル写真アップロード
        /// </summary>
        /// <param name="album">アルバム情報</param>
        private void UploadThumbnailImages(AlbumInfo album)
        {
            // Only the photos added in this run are uploaded, not the whole album.
            List<PhotoMetaData> targetPhotoMeta = album.AddPhotoMetaDataList;
            // The upload is started without waiting; its outcome comes back through
            // Uploader_AllCompleted or Uploader_OnError.
            mUploader.ThumbnailUploadAsync(targetPhotoMeta);
        }

        /// <summary>
        /// サムネイル写真アップロード完了
        /// </summary>
        private void Uploader_AllCompleted()
        {
            try
            {
                YALog.AppLog.Instance.Start("<<<< Uploader AllCompleted >>>>");
                // An empty batch at this point is treated as a communication error, since there
                // would be nothing to watch.
                if (mCurrentEditAlbum.AddPhotoMetaDataList == null
                    || mCurrentEditAlbum.AddPhotoMetaDataList.Count == 0)
                {
                    // エラーダイアログ表示
                    string message = Resources.ID007_02;
                    DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);

                    // Callbackイベント発行
                    SingleAnalysisStatusWatcher_SingleAnalysisComplete();
                    return;
                }
                // 分析監視開始
                List<string> targetPhotoIdList = mCurrentEditAlbum.AddPhotoMetaDataList
                                                .Select(m => m.DevicePhotoId).ToList();
                
                // Polling starts without waiting; when the watcher raises SingleAnalysisComplete,
                // the handler wired in the constructor notifies the page. Exceptions here are only
                // logged, so the catch below sends no callback.
                mSingleAnalysisStatusWatcher.StartPollingAsync(targetPhotoIdList);
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// サムネイル写真アップロードエラー通知ハンドラ
        /// </summary>
        /// <param name="FuncResult"></param>
        private void Uploader_OnError(int FuncResult)
        {
            // エラーダイアログ表示
            string message = Resources.ID007_02;
            // Shows the same error as a failed metadata post and still notifies the page, so the
            // page learns that the add has ended.
            DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
            // Callbackイベント発行
            SingleAnalysisStatusWatcher_SingleAnalysisComplete();
            YALog.AppLog.Instance.Start("<<<< Uploader OnError >>>>");
        }

        /// <summary>
        /// 分析終了イベントハンドラ
        /// </summary>
        private void SingleAnalysisStatusWatcher_SingleAnalysisComplete()
        {
            // Single exit to the browser page, reached through the watcher event on success and
            // called directly on the failure and nothing-to-add paths.
            CefSharpController.Instance.CallJS_AddPhotoComplete();
        }
    }
}
