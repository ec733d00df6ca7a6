/*
 * Uploads the photos of one album and relays progress to subscribers. Once everything is uploaded,
 * it reveals the order button and resends the composition request to the server. Start stores the
 * album and hands it to the uploader, and the uploader's events return to the handlers below,
 * which share CurrentAlbum and IsAllCompleted. On an upload error the user can retry, which runs
 * Start again with the same album, or give up, which deletes local data and returns to the top
 * page.
 */
using System;
using YAHomeWindows.Accessor;
using YAHomeWindows.CefSharp;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.View;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// 写真アップロード API 制御クラス
    /// </summary>
    public class UploadPhotoController
    {
        /// <summary>
        /// アップロード状態
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="totalValue"></param>
        public delegate void ProgressEventHandler(int currentValue, int totalValue);

        /// <summary>
        /// Single shared instance, so the Uploaded subscribers, the uploader and CurrentAlbum are
        /// shared by every caller.
        /// </summary>
        private static readonly UploadPhotoController mInstance = new UploadPhotoController();
        private UploadPhotoController()
        {
            mPhotoUploader = new PhotoUploader();
            IsAllCompleted = false;
        }

        /// <summary>
        /// 写真のアップロード状態変更イベントハンドラ
        /// </summary>
        public event ProgressEventHandler Uploaded;

        /// <summary>
        /// 写真アップロードが正しく完了したかどうか
        /// </summary>
        public bool IsAllCompleted { get; private set; }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static UploadPhotoController Instance { get { return mInstance; } }

        /// <summary>
        /// 画像アップローダ
        /// </summary>
        private readonly PhotoUploader mPhotoUploader;

        /// <summary>
        /// 現在アップロード中のアルバム情報を取得する
        /// </summary>
        public AlbumInfo CurrentAlbum
        {
            // Set by Start and read again by the composition request and by the retry from the
            // error dialog.
            get;
            private set;
        }

        /// <summary>
        /// 制御の開始
        /// </summary>
        public async void Start(AlbumInfo album)
        {
            try
            {
                YALog.AppLog.Instance.Start(@"");

                // Cleared at the start of each run, including retries, so the flag is true only
                // after a run completes or AlreadyCompleted is called.
                IsAllCompleted = false;

                AddEventHandler();
                
                // アルバム情報の保存
                CurrentAlbum = album;

                // 写真のアップロードを開始する
                if (await mPhotoUploader.PhotoUploadAsync(CurrentAlbum, false))
                {
                    // When the uploader reports success through its return value, the completion
                    // handler is called directly here.
                    PhotoUploader_AllCompleted();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; neither the progress event nor IsAllCompleted changes.
                YALog.AppLog.Instance.Error(ex);
                return;
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 制御の終了
        /// </summary>
        public void Stop()
        {
            try
            {
                YALog.AppLog.Instance.Start(@"");

                // アップロードイベントハンドラの削除
                RemoveEventHandler();

                // アップロードの制御を先に閉じてから画像作成の処理を削除処理を
                // 進めないとエラー（アクセス競合）が発生するので、先に画像アップロードの制御を閉じる
                mPhotoUploader.Stop();
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
                return;
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// アップロードイベントハンドラの追加
        /// </summary>
        private void AddEventHandler()
        {
            if (mPhotoUploader != null)
            {
                // Removing before adding keeps one subscription per handler when Start runs again,
                // for example after a retry from the error dialog.
                mPhotoUploader.Uploaded -= new UploaderBase.ProgressEventHandler(PhotoUploader_Uploaded);
                mPhotoUploader.Uploaded += new UploaderBase.ProgressEventHandler(PhotoUploader_Uploaded);
                mPhotoUploader.AllCompleted -= new UploaderBase.AllCompletedEventHandler(PhotoUploader_AllCompleted);
                mPhotoUploader.AllCompleted += new UploaderBase.AllCompletedEventHandler(PhotoUploader_AllCompleted);
                mPhotoUploader.OnError -= new UploaderBase.ErrorHandler(PhotoUploader_OnError);
                mPhotoUploader.OnError += new UploaderBase.ErrorHandler(PhotoUploader_OnError);
            }
        }

        /// <summary>
        /// 画像アップロードイベントハンドラの削除
        /// </summary>
        private void RemoveEventHandler()
        {
            if (mPhotoUploader != null)
            {
                mPhotoUploader.Uploaded -= new UploaderBase.ProgressEventHandler(PhotoUploader_Uploaded);
                mPhotoUploader.AllCompleted -= new UploaderBase.AllCompletedEventHandler(PhotoUploader_AllCompleted);
            }
        }

        /// <summary>
        /// 写真のアップロード状態変更イベントハンドラ
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="totalValue"></param>
        /// <param name="uploadTime"></param>
        private void PhotoUploader_Uploaded(int currentValue, int totalValue, int? uploadTime)
        {
            // 写真のアップロード状態に変化があった事をイベント発行
            Uploaded?.Invoke(currentValue, totalValue);
        }

        /// <summary>
        /// 写真の全てをアップロード完了した際のイベントハンドラ
        /// </summary>
        private async void PhotoUploader_AllCompleted()
        {
            // Progress is reported as 1 of 1 and the flag is set before the composition request,
            // so listeners see a finished upload even if that request fails.
            YALog.AppLog.Instance.Start("<<<< PhotoUploader AllCompleted >>>>");

            //写真のアップロードが完了したことを通知する。
            Uploaded?.Invoke(1, 1);
            IsAllCompleted = true;

            //全アップロード完了後に発注ボタンを表示
            CefSharpController.Instance.ShowOrderConfirmButtonInOrderConfirmPage();
            YALog.AppLog.Instance.Trace("---- [2] ----");

            // ①通信項目「12.合成指示」の再送
            // モーダルスクリーン表示と監視
            if (await WebApiController.Instance.CompositionTaskAsync(CurrentAlbum))
            {
                // Callbackイベント発行
                PageController.Instance.EnableOrderConfirmButton();
            }
            else
            {
                // 通信エラー
                string message = Resources.ID008_01;
                // A failed composition request is not retried; after the dialog, the local data is
                // deleted and the top page is shown.
                DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
                PageController.Instance.DeleteLocalDataAndMoveTopPage();
                YALog.AppLog.Instance.Error("通信エラーが発生しました。");
            }
        }

        /// <summary>
        /// 画像アップロードエラーのイベントハンドラ
        /// </summary>
        /// <param name="funcResult"></param>
        private void PhotoUploader_OnError(int funcResult)
        {
            // Stop runs first, so the uploader is halted and its progress and completion handlers
            // are detached before the dialog waits for the user.
            YALog.AppLog.Instance.Start("<<<< PhotoUploader OnError >>>>");

            // UploadもStopも両方呼ばれた場合
            Stop();

            // 写真のアップロードが完了したことを通知する。
            Uploaded?.Invoke(0, 1);

            // 通信失敗のログ出力
            YALog.AppLog.Instance.Error("オリジナル画像のアップロードでエラーが発生しました。");

            // 共通ダイアログ表示
            string message = Resources.ID008_02;
            // Progress was reported as 0 of 1 above. Choosing to resend starts a fresh run on the
            // same album without waiting for it, and choosing not to reports 1 of 1 before the
            // local data is deleted.
            if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo))
            {
                //Yesが押されたら、再送する
                Start(CurrentAlbum);
            }
            else
            {
                //Noが押されたら、ローカルデータ削除して、先頭ページに移動する
                Uploaded?.Invoke(1, 1);
                PageController.Instance.DeleteLocalDataAndMoveTopPage();
                return;
            }
        }

        /// <summary>
        /// 写真アップロードが完了した場合のイベントハンドラ
        /// </summary>
        public void AlreadyCompleted()
        {
            // Sets the flag without running any upload; the next Start clears it again.
            IsAllCompleted = true;
        }
    }
}
