/*
 * Wraps PhotoUploader for one album upload and re-raises its progress, completion and error events
 * as its own. Start hooks the uploader's events, stores the album and save id, and awaits the
 * upload. Stop unhooks the events before stopping the uploader. Completion and error both first
 * report progress as 1 of 1, so listeners can show a full bar.
 */
using System;
using YAHomeWindows.Model;
using YAHomeWindows.Accessor;
using YAHomeWindows.View.Windows;
using YAHomeWindows.Common;
using YALog;

namespace YAHomeWindows.Helper
{
    public class SharePhotoHelper
    {
        /// <summary>
        /// Progress as current and total counts; the uploader's upload time is dropped.
        /// </summary>
        public delegate void ProgressEventHandler(int currentValue, int totalValue);
        public event ProgressEventHandler Uploaded;

        /// <summary>
        /// Receives the save id passed to Start.
        /// </summary>
        public delegate void AllCompletedEventHandler(string saveId);
        public event AllCompletedEventHandler AllCompleted;

        public delegate void ErrorHandler(int funcResult);
        public event ErrorHandler OnError;

        public AlbumInfo CurrentAlbum { get; private set; }
        private string mSaveId;

        private readonly PhotoUploader mPhotoUploader;

        public SharePhotoHelper()
        {
            this.mPhotoUploader = new PhotoUploader();
        }


        /// <summary>
        /// Async void: the caller cannot await it and learns the outcome only through the events;
        /// exceptions are logged here.
        /// </summary>
        public async void Start(AlbumInfo album, string saveId = "")
        {
            try
            {
                AppLog.Instance.Start();

                // Hooked before the upload starts, so no progress event raised during it is
                // missed.
                this.AddEventHandler();

                this.CurrentAlbum = album;
                this.mSaveId = saveId;

                bool result = await this.mPhotoUploader.PhotoUploadAsync(this.CurrentAlbum, true);
                // A true result raises completion here directly; a false result raises nothing
                // here.
                if (result)
                {
                    PhotoUploader_AllCompleted();
                }
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }


        public void Stop()
        {
            try
            {
                AppLog.Instance.Start();

                // Unhooked first, so events raised while the uploader stops are not forwarded.
                this.RemoveEventHandler();
                this.mPhotoUploader.Stop();
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }


        private void AddEventHandler()
        {
            if (mPhotoUploader != null)
            {
                // Removing before adding keeps a single subscription when Start runs more than
                // once on the same instance.
                mPhotoUploader.Uploaded -= PhotoUploader_Uploaded;
                mPhotoUploader.Uploaded += PhotoUploader_Uploaded;

                mPhotoUploader.AllCompleted -= PhotoUploader_AllCompleted;
                mPhotoUploader.AllCompleted += PhotoUploader_AllCompleted;


                mPhotoUploader.OnError -= PhotoUploader_OnError;
                mPhotoUploader.OnError += PhotoUploader_OnError;
            }
        }

        private void RemoveEventHandler()
        {
            if (mPhotoUploader != null)
            {
                mPhotoUploader.Uploaded -= PhotoUploader_Uploaded;
                mPhotoUploader.AllCompleted -= PhotoUploader_AllCompleted;
                mPhotoUploader.OnError -= PhotoUploader_OnError;
            }    
        }

        private void PhotoUploader_Uploaded(int currentValue, int totalValue, int? uploadTime)
        {
            this.Uploaded?.Invoke(currentValue, totalValue);
        }

        private void PhotoUploader_AllCompleted()
        {
            AppLog.Instance.Start("<<<< PhotoUploader AllCompleted >>>>");

            this.Uploaded?.Invoke(1, 1);
            this.AllCompleted?.Invoke(this.mSaveId);
        }

        private void PhotoUploader_OnError(int funcResult)
        {
            // Reports progress as complete before the error so listeners can close their progress
            // display.
            this.Uploaded?.Invoke(1, 1);
            this.OnError?.Invoke(funcResult);
        }
    }

}
