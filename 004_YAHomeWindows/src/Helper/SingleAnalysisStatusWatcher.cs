/*
 * Polls the web API until a single analysis reports success, for either one album id or a list of
 * device photo ids, and then raises SingleAnalysisComplete. The number of polls and the delay
 * between them come from the retry settings read in the constructor. StartPollingAsync sets
 * Started and runs the poll loop on a worker task, and CheckSingleAnalysisStatus decides after
 * each response whether to stop. StopPolling only clears Started, and the loop checks it at the
 * top of each pass. Errors, timeouts and stops are logged but not raised as events.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YALog;
using System.Collections.Generic;

namespace YAHomeWindows.Helper
{
    /// <summary>
    /// 単体解析イベント用Wacher
    /// </summary>
    public class SingleAnalysisStatusWatcher : IDisposable
    {
        #region define
        #endregion

        #region delegate
        /// <summary>
        /// 解析完了を知らせるメソッドの型
        /// </summary>
        public delegate void CompleteEventHandler();
        #endregion

        #region variable
        #endregion

        #region property
        /// <summary>
        /// ポーリング状態
        /// </summary>
        public bool Started { get; private set; }
        #endregion

        #region CommonMember
        /// <summary>
        /// WebAPIAccessor
        /// </summary>
        private WebApiAccessor mAccessor;
        /// <summary>
        /// 再試行用Wrapper
        /// </summary>
        private readonly RetryWatcher mRetryWatcher;
        #endregion

        #region event
        /// <summary>
        /// イベントハンドラ
        /// </summary>
        public event CompleteEventHandler SingleAnalysisComplete;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SingleAnalysisStatusWatcher()
        {
            //and／or WebAccessorは、非static管理する
            mAccessor = new WebApiAccessor();

            // The retry settings supply RetryCount, the most polls one call makes, and Interval,
            // the delay after each poll that did not finish; both overloads share them.
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            mRetryWatcher   = new RetryWatcher(systemInfo.AnalysisSettings.RetrySettings);
        }

        /// <summary>
        /// リソースの開放
        /// </summary>
        public void Dispose()
        {
            // The field is cleared after disposal, so any later Dispose call does nothing.
            if (null != mAccessor)
            {
                mAccessor.Dispose();
                mAccessor = null;
            }
        }

        /// <summary>
        /// 単体解析完了ポーリング開始
        /// </summary>
        /// <remarks>非同期メソッドはvoidで記述するんやで</remarks>
        public async void StartPollingAsync(string albumId)
        {
            // Written inside the worker lambda and read after the await, so the loop's outcome
            // comes back through this captured local.
            bool completed;

            try
            {
                AppLog.Instance.Start(">>>> 単体解析完了確認用のポーリングを開始する");

                // Started must be true before the loop begins, because each pass checks it; a stop
                // that arrives during a request or a delay is seen only on the next pass.
                Started = true;
                completed = false;

                await Task.Run(async () =>
                {
                    // If RetryCount is 5, at most 5 requests are made, and each one that does not
                    // finish is followed by one Interval delay, including the last one.
                    for (int i = 0; i < mRetryWatcher.RetryCount; i++)
                    {
                        AppLog.Instance.Trace($"-- Count:{i} --");

                        if (!Started)
                        {
                            AppLog.Instance.Error("●●●● 停止要求を検知しました");
                            break;
                        }

                        SingleAnalysisStatusResponse response = await mAccessor.GetSingleAnalysisStatusAsync(albumId);
                        // A true result ends the loop at once with no further delay.
                        if (CheckSingleAnalysisStatus(response))
                        {
                            completed = true;
                            break;
                        }

                        await Task.Delay(mRetryWatcher.Interval);
                    }
                });

                // False here means a stop request, every poll being unfinished, or a RetryCount of
                // zero or less so the loop never ran.
                if (completed)
                {
                    SingleAnalysisComplete?.Invoke();
                }
                else
                {
                    AppLog.Instance.Error("●●●● 停止要求またはタイムアウトを検知しました");
                }
            }
            catch (Exception exception)
            {
                // The method is async void, so exceptions such as a failing request are caught
                // here and not passed to the caller; no completion event fires in that case.
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 単体解析完了ポーリング開始
        /// </summary>
        /// <remarks>非同期メソッドはvoidで記述するんやで</remarks>
        public async void StartPollingAsync(List<string> devicePhotoIdList)
        {
            // This is the same loop as the album-id overload; only the request differs, asking by
            // device photo ids.
            bool completed;

            try
            {
                AppLog.Instance.Start(">>>> 単体解析完了確認用のポーリングを開始する");

                Started = true;
                completed = false;

                await Task.Run(async () =>
                {
                    for (int i = 0; i < mRetryWatcher.RetryCount; i++)
                    {
                        AppLog.Instance.Trace($"-- Count:{i} --");

                        if (!Started)
                        {
                            AppLog.Instance.Error("●●●● 停止要求を検知しました");
                            break;
                        }

                        SingleAnalysisStatusResponse response = await mAccessor.GetSingleAnalysisStatusAsync(devicePhotoIdList);
                        if (CheckSingleAnalysisStatus(response))
                        {
                            completed = true;
                            break;
                        }

                        await Task.Delay(mRetryWatcher.Interval);
                    }
                });

                if (completed)
                {
                    SingleAnalysisComplete?.Invoke();
                }
                else
                {
                    AppLog.Instance.Error("●●●● 停止要求またはタイムアウトを検知しました");
                }
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 単体解析完了ポーリング停止
        /// </summary>
        public void StopPolling()
        {
            AppLog.Instance.Start("<<<< 単体解析完了確認用のポーリングを停止する");
            // This only clears the flag; a running loop notices on its next pass, and a later
            // StartPollingAsync sets it true again, so a stop made before a start has no effect.
            Started = false;
        }

        /// <summary>
        /// 単体解析状態をチェック
        /// </summary>
        /// <param name="response">レスポンス情報</param>
        /// <returns>true:成功　または　false:失敗</returns>
        private bool CheckSingleAnalysisStatus(SingleAnalysisStatusResponse response)
        {
            // An invalid or failed response counts as not finished yet, so polling goes on rather
            // than aborting.
            if (!response.CheckResponse())
            {
				AppLog.Instance.Trace("単体解析の状態監視を継続します...");
                return false;
            }

            // Any status other than Success keeps the loop polling.
            if (response.AnalysisResult.Status != SingleAnalysisStatus.Success)
            {
                AppLog.Instance.Trace($"単体解析の状態監視を継続します... Status:{response.AnalysisResult.Status}");
                return false;
            }

            // A success that lists failed photos still returns true, so the completion event
            // fires; only the first failed entry is logged.
            if (0 < response.AnalysisResult.FailPhotoList.Count)
            {
                FailPhotoItem failPhoto = response.AnalysisResult.FailPhotoList[0];
                AppLog.Instance.Trace($"●●●● 単体解析失敗\r\n-------- DevicePhotoId List\r\n{failPhoto}\r\n--------");
            }
            else
            {
                AppLog.Instance.Trace($"○○○○ 単体解析成功 -> 単体解析が完了しました！");
            }
            return true;
        }
    }
}
