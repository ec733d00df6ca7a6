/*
 * Polls a web API on a background task for an album's auto-layout status, up to a configured
 * number of attempts with a fixed wait between them. When the status reports success, it fetches
 * the IO result and raises AutoLayoutComplete with its photo ID list. StopPolling clears the
 * shared Started flag, which the loop checks before each attempt. Every failure, including an
 * empty list, is logged and not passed to the caller. Dispose releases the accessor.
 */
using System;
using YAHomeWindows.Model;
using YALog;
using System.Collections.Generic;
using System.Threading.Tasks;
using YAHomeWindows.Common;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Helper.Creater;

namespace YAHomeWindows.Helper
{

    /// <summary>
    /// 自動レイアウト完了状態を監視クラスを提供します
    /// </summary>
    public class AutoLayoutStatusWatcher : IDisposable
    {

        #region プロパティ
        /// <summary>
        /// ポーリング開始済み
        /// </summary>
        public bool Started { get; private set; }
        #endregion

        #region プライベート変数
        /// <summary>
        /// WebAPIアクセサー
        /// </summary>
        private WebApiAccessor mAccessor;
        /// <summary>
        /// 通信リトライ監視クラス（バックグラウンド処理）
        /// </summary>
        private readonly RetryWatcher mRetryWatcher;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 監視クラスのコンストラクタ
        /// </summary>
        public AutoLayoutStatusWatcher()
        {
            // This instance owns the accessor and releases it in Dispose.
            mAccessor = new WebApiAccessor();
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            // The attempt count and the wait between attempts both come from the application's
            // analysis retry settings.
            mRetryWatcher = new RetryWatcher(systemInfo.AnalysisSettings.RetrySettings);
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// リソースを解放します
        /// </summary>
        public void Dispose()
        {
            if (mAccessor != null)
            {
                mAccessor.Dispose();
                mAccessor = null;
            }
        }

        /// <summary>
        /// ポーリングを開始する
        /// </summary>
        /// <param name="album"></param>
        public async void StartPollingAsync(AlbumInfo album)
        {
            try
            {
                AppLog.Instance.Start(">>>> 自動レイアウト完了確認用のポーリングを開始する");
                // Started is set before the loop runs. StopPolling clears it, but the loop only
                // reads it at the top of each iteration, so a request or delay already in progress
                // finishes first.
                Started = true;
                var photoIdList = await Task.Run(async () =>
                {
                    List<PhotoIdItem> result = null;
                    // Every iteration uses up one attempt, whether it ends in a communication
                    // error, a status other than Success, or a failed IO result. With RetryCount
                    // 5, at most five status requests are sent. With RetryCount 0, none are sent,
                    // the result stays null, and the failure exception is thrown.
                    for (var i = 0; i < mRetryWatcher.RetryCount; i++)
                    {
                        //ポーリングの停止要求があれば抜ける
                        if (!Started)
                        {
                            AppLog.Instance.Error("●●●● 停止要求を検知しました");
                            break;
                        }

                        var response = await mAccessor.GetAutoLayoutStatusAsync(album);
                        // A nonzero Result means the request failed. The loop waits and retries,
                        // and the failure still counts as an attempt.
                        if (response.Result != 0)
                        {
                            //データ取得できず。リトライを継続
                            AppLog.Instance.Trace("●●●● PollingAutoLayout() 通信エラー");
                            await Task.Delay(this.mRetryWatcher.Interval);
                            continue;
                        }
                        AppLog.Instance.Trace($"○○○○ PollingAutoLayout() Count:{i} Status:{response.Status}");

                        if (response.Status == AutoLayoutStatus.Success)
                        {
                            AppLog.Instance.Trace(">>>> 自動レイアウトに成功したため、画像IDリストを取得する");
                            var ioRes = await mAccessor.GetIOResultAsync(album);
                            // When the IO result fails, control falls through to the delay, and
                            // the next iteration queries the status again.
                            if (ioRes.Result != 0)
                            {
                                AppLog.Instance.Trace("●●●● GetIOResultAsync() 失敗：通信エラー");
                            }
                            else
                            {
                                AppLog.Instance.Trace("○○○○ GetIOResultAsync() 成功：\r\n" + ioRes.ToString());
                                result = ioRes.PhotoIdList;

                                // 成功なのでここで抜ける
                                break;
                            }
                        }
                        // 一定時間待つ
                        await Task.Delay(this.mRetryWatcher.Interval);
                    }
                    // The result is null when attempts run out, a stop is requested, or Success
                    // plus a good IO result never came.
                    return result;
                });

                // A null list and an empty list both count as failure. The exception is caught
                // below, so the event is not raised.
                if (photoIdList == null || photoIdList.Count == 0)
                {
                    throw new Exception("自動レイアウトに失敗しました...");
                }

                AppLog.Instance.Trace(string.Join(",", photoIdList));
                AutoLayoutComplete?.Invoke(photoIdList);
            }
            catch (Exception e)
            {
                // Because the method is async void, failures end here as a log entry and never
                // reach the caller.
                AppLog.Instance.Error(e, "");
            }
            finally
            {
                AppLog.Instance.End("");
            }
        }

        /// <summary>
        /// ポーリングを終了する
        /// </summary>
        public void StopPolling()
        {
            AppLog.Instance.Start("<<<< 自動レイアウト完了確認用のポーリングを停止する");
            // This only sets a flag. It does not cancel a pending request or delay.
            this.Started = false;
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 自動レイアウト完了デリゲート
        /// </summary>
        /// <param name="photoIdList"></param>
        public delegate void CompleteEventHandler(List<PhotoIdItem> photoIdList);
        /// <summary>
        /// レイアウト自動完了イベントハンドラ
        /// </summary>
        public event CompleteEventHandler AutoLayoutComplete;
        #endregion
    }
}
