/*
 * Uploads original photos for an album by matching each original photo ID to the album's photo
 * metadata and handing the matched list to OriginalImageUploadAsync, inherited from UploaderBase.
 * UploadImage is the override that sends one photo through the Web API accessor created in the
 * constructor. PhotoUploadAsync returns true only when there is nothing to upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YALog;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// オリジナル画像アップローダーを提供します
    /// </summary>
    public class PhotoUploader : UploaderBase
    {
        #region プライベート変数
        /// <summary>
        /// WebApiクライアント
        /// </summary>
        private WebApiAccessor mAccessor;

        /// <summary>
        /// 並列アップロード数
        /// </summary>
        private readonly int mParallelUploadNum;
        #endregion

        /// <summary>
        /// 各アクセサークラスの初期化等を行うコンストラクタ
        /// </summary>
        public PhotoUploader()
        {
            this.mAccessor = new WebApiAccessor();
            // The parallel upload count is read once from the system settings when the uploader is
            // built and logged with it.
            this.mParallelUploadNum = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.UploadOriginalParallelNumber;
            AppLog.Instance.Trace($"オリジナル画像アップローダー[{this.mParallelUploadNum}]");
        }

        /// <summary>
        /// オリジナル画像のアップロードを開始します
        /// </summary>
        /// <param name="album" >アップロードする写真が含まれたアルバムのオブジェクト</param>
        /// <param name="isShare">共有時のアップロードか</param>
        /// <returns>アップロード対象が無い場合に TRUE</returns>
        public async Task<bool> PhotoUploadAsync(AlbumInfo album, bool isShare = false)
        {
            // result stays false once uploading has started and also when an exception is caught,
            // so true means only that there was nothing to upload.
            var result = false;
            try
            {
                AppLog.Instance.Start("");
                var originalPhotoIdList = album.OriginalPhotoIdList;

                if (originalPhotoIdList == null || originalPhotoIdList.Count == 0)
                {
                    //空の時はアップロードは実行しない
                    result = true;
                    return result;
                }

                // Only the first entry is checked: an empty PhotoId there ends the call with true,
                // and later entries are not tested.
                if (string.IsNullOrEmpty(originalPhotoIdList[0].PhotoId))
                {
                    result = true;
                    return result;
                }

                //写真情報になければスキップ
                var photoMetaDataList = new List<PhotoMetaData>();
                foreach (var target in originalPhotoIdList)
                {
                    // Matching uses DevicePhotoId, and an ID without metadata is logged and left
                    // out, so three IDs with two matches upload two photos.
                    var metaData = album.PhotoMetaDataList.FirstOrDefault(m =>
                        m.DevicePhotoId == target.GetDevicePhotoId());
                    if (metaData != null)
                    {
                        photoMetaDataList.Add(metaData);
                    }
                    else
                    {
                        AppLog.Instance.Error("●●●● 不整合を検出しました");
                    }
                }

                if (isShare)
                {
                    AppLog.Instance.Trace("□共有時：オリジナルアップロード");
                    // Sharing passes false and a normal upload passes true, and the upload task is
                    // started without being awaited.
                    OriginalImageUploadAsync(photoMetaDataList, false);
                }
                else
                {
                    AppLog.Instance.Trace("■通常時：オリジナルアップロード");
                    OriginalImageUploadAsync(photoMetaDataList, true);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so callers get false.
                AppLog.Instance.Error(e, "");
            }
            finally
            {
                AppLog.Instance.End("");
            }

            return result;
        }

        /// <summary>
        /// オリジナル画像をアップロードする
        /// </summary>
        /// <param name="photoMetaData"></param>
        /// <returns>返却用のアップロード結果</returns>
        public override bool UploadImage(PhotoMetaData photoMetaData)
        {
            var isSuccess = false;
            var response = mAccessor.UploadPhoto(photoMetaData);

            // A photo counts as uploaded only when Result is 0 and UploadResult is true; any other
            // response is logged at trace level and returns false.
            if (response.Result == 0 && response.UploadResult)
            {
                isSuccess = true;
            }
            else
            {
                AppLog.Instance.Trace($"●●●● {photoMetaData} NG...");
            }
            return isSuccess;
        }

        #region 非公開メソッド
        #endregion
    }
}
