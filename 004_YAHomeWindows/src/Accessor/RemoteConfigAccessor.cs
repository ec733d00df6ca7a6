/*
 * Holds the remote configuration for the app's pages as five data objects, filled by an access
 * window that delivers each value as a "name<separator>json" string. A read starts with
 * StartReadAccess or UpdateRemoteConfigDataAsync, which build a fresh window, subscribe to its
 * data, event and error callbacks, and start the periodic timer. Each received string is split,
 * matched against the registered type names and parsed into the matching object under a lock that
 * the public getters share. When the window reports Finish, an AutoResetEvent is signalled if all
 * five objects are initialized. Otherwise the window is closed and RetryWatcher decides whether to
 * try again, and the timer later repeats the whole cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.RemoteConfig;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using YAHomeWindows.Properties;


namespace YAHomeWindows.Accessor 
{
    /// <summary>
    /// A single instance serves the whole process: the private constructor runs once, when the
    /// static field is initialized on first use of the type, and every caller reaches it through
    /// Instance.
    /// </summary>
    public class RemoteConfigAccessor 
    {
        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static RemoteConfigAccessor mSingletonInstance = new RemoteConfigAccessor();

        /// <summary>
        /// RemoteConfigアクセスUI
        /// </summary>
        private RemoteConfigAccessWindow mRemoteConfigWindow = null;

        /// <summary>
        /// カバー選択ページ用表示情報
        /// </summary>
        private RemoteConfig.IconInfoOfCoverSelectPage mIconInfoOfCoverSelectPage = new RemoteConfig.IconInfoOfCoverSelectPage();

        /// <summary>
        /// 印刷物選択ページ用表示情報
        /// </summary>
        private RemoteConfig.IconInfoOfProductSelectPage mIconInfoOfProductSelectPage = new RemoteConfig.IconInfoOfProductSelectPage();

        /// <summary>
        /// ブログ用表示情報
        /// </summary>
        private RemoteConfig.TopBlogList mTopBlogList = new RemoteConfig.TopBlogList();

        /// <summary>
        /// アニメーション用表示情報
        /// </summary>
        private RemoteConfig.TopBannerList mTopBannerList = new RemoteConfig.TopBannerList();

        /// <summary>
        /// 外部リンク用表示情報
        /// </summary>
        private RemoteConfig.TopExternalLinkList mTopExternalLinkList = new RemoteConfig.TopExternalLinkList();

        /// <summary>
        /// 遅延描画用リトライウォッチ
        /// </summary>
        private readonly RetryWatcher mRetryWatcher;

        /// <summary>
        /// 取得RemoteConfigデータ一覧
        /// </summary>
        private Dictionary<string, RemoteConfig.RemoteConfigBaseData> mRemoteConfigDataList = new Dictionary<string, RemoteConfig.RemoteConfigBaseData>();

        /// <summary>
        /// RemoteConfigデータ名称配列
        /// </summary>
        private List<string> mKeyNameArray = new List<string>();

        /// <summary>
        /// 販売店
        /// </summary>
        public RetailerType Retailer { get; set; } = RetailerType.None;

        /// <summary>
        /// 区切り文字
        /// </summary>
        private string mSeparator = ",";

        /// <summary>
        /// UIタイムアウト（秒）
        /// </summary>
        private int mUiTimeoutSec = 30;

        /// <summary>
        /// 非同期アクセス最大待機時間（秒）
        /// </summary>
        private int mWaitTimeoutSec = 30;

        /// <summary>
        /// 定期更新スパン（時間）
        /// </summary>
        private int mUpdateIntervalHour = 12;

        /// <summary>
        /// 定期更新タイマー
        /// </summary>
        private readonly System.Timers.Timer mAutoUpdateTimer = new System.Timers.Timer();

        /// <summary>
        /// RemoteConfig読み出し完了通知
        /// </summary>
        private readonly AutoResetEvent mRemoteConfigAccessFinished = new AutoResetEvent(false);


        /// <summary>
        /// 外部公開用プロパティ
        /// </summary>
        public static RemoteConfigAccessor Instance
        {
            get { return mSingletonInstance; }
        }

        /// <summary>
        /// カバー選択ページ用表示情報（外部公開用プロパティ）
        /// </summary>
        public RemoteConfig.IconInfoOfCoverSelectPage IconInfoOfCoverSelectPage
        {
            get 
            {
                // Locks the same object that ReceiveDataHandler locks while calling SetData, so a
                // reader waits for an in-progress parse; while IsError is true null is returned
                // instead, so callers must handle null.
                lock (mIconInfoOfCoverSelectPage) {
                    return (IsError ? null : mIconInfoOfCoverSelectPage);
                }
            }
        }

        /// <summary>
        /// 印刷物選択ページ用表示情報（外部公開用プロパティ）
        /// </summary>
        public RemoteConfig.IconInfoOfProductSelectPage IconInfoOfProductSelectPage
        {
            get
            {
                // Same lock-and-null rule as the cover select page getter.
                lock (mIconInfoOfProductSelectPage) {
                    return (IsError ? null : mIconInfoOfProductSelectPage);
                }
            }
        }


        /// <summary>
        /// ブログ用表示情報（外部公開用プロパティ）
        /// </summary>
        public RemoteConfig.TopBlogList TopBlogList
        {
            get 
            {
                lock (mTopBlogList) {
                    return (IsError ? null : mTopBlogList);
                }
            }
        }

        /// <summary>
        /// アニメーション用表示情報（外部公開用プロパティ）
        /// </summary>
        public RemoteConfig.TopBannerList TopBannerList
        {
            get 
            {
                lock (mTopBannerList) {
                    return (IsError ? null : mTopBannerList);
                }
            }
        }

        /// <summary>
        /// 外部リンク用表示情報（外部公開用プロパティ）
        /// </summary>
        public RemoteConfig.TopExternalLinkList TopExternalLinkList
        {
            get
            {
                lock (mTopExternalLinkList) {
                    return (IsError ? null : mTopExternalLinkList);
                }
            }
        }

        /// <summary>
        /// エラー発生状態
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 初期化完了状態
        /// </summary>
        public bool IsInitialized { get; private set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        private RemoteConfigAccessor()
        {
            try {
                YALog.AppLog.Instance.Start();

                // Each object is registered under its type's short name, which is the key the
                // window must send back; IsError is still false here, so the getters return the
                // fields themselves and the dictionary shares those instances with the properties.
                mRemoteConfigDataList.Add(typeof(RemoteConfig.IconInfoOfCoverSelectPage).Name, IconInfoOfCoverSelectPage);
                mRemoteConfigDataList.Add(typeof(RemoteConfig.IconInfoOfProductSelectPage).Name, IconInfoOfProductSelectPage);
                mRemoteConfigDataList.Add(typeof(RemoteConfig.TopBlogList).Name, TopBlogList);
                mRemoteConfigDataList.Add(typeof(RemoteConfig.TopBannerList).Name, TopBannerList);
                mRemoteConfigDataList.Add(typeof(RemoteConfig.TopExternalLinkList).Name, TopExternalLinkList);
                // The names are copied into a list that serves both as the names handed to each
                // new window and as the lookup list for incoming keys.
                foreach (KeyValuePair<string, RemoteConfig.RemoteConfigBaseData> eachData in mRemoteConfigDataList) {
                    mKeyNameArray.Add(eachData.Key);
                }

                // If this cast or the settings lookup throws, the catch below only logs it and
                // mRetryWatcher stays null.
                RemoteConfigSettings settings = (RemoteConfigSettings)ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RemoteConfigSettings;
                mRetryWatcher = new RetryWatcher(settings.RetrySettings);
               
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// リモートデータの初期化
        /// </summary>
        private bool InitializeRemoteConfigData()
        {
            // Returns true only when the window was created and shown and the timer started; an
            // exception is logged and false is returned.
            bool ret = false;

            try {
                YALog.AppLog.Instance.Start();

                // 取得先URL取得
                RetailerType retailer = RetailerInfoDataAccessor.Instance.RetailerType;
                RemoteConfigSettings settings = (RemoteConfigSettings)ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RemoteConfigSettings;

                // Settings are read again on every call, so changed timeout, separator, wait and
                // interval values apply from the next read or retry onward.
                mUiTimeoutSec = settings.RetrySettings.TimeoutSec;
                mSeparator = settings.Separator;
                mWaitTimeoutSec = settings.AsyncTimeoutSec;
                mUpdateIntervalHour = settings.AutoUpdateHour;

                // RemoteConfigアクセス
                mRemoteConfigWindow = new RemoteConfigAccessWindow(retailer, mUiTimeoutSec, mSeparator, mKeyNameArray.ToArray());
                // A new window is created for every read or retry, so the handlers are attached to
                // each new instance; the previous window is closed separately by FinishAccess.
                mRemoteConfigWindow.OnReceiveData += ReceiveDataHandler;
                mRemoteConfigWindow.OnReceiveEvent += ReceiveEventHandler;
                mRemoteConfigWindow.OnError += ErrorHandler;

                mRemoteConfigWindow.Show();

                // Timer開始
                int timerInterval = (mUpdateIntervalHour * 60 * 60 * 1000);
                // Hours become milliseconds, so the default 12 gives 12 × 60 × 60 × 1000 =
                // 43,200,000 ms; the int product stays in range up to 596 hours.
                SetAutoUpdateTimer(timerInterval);
                StartAutoUpdateTimer();

                ret = true;
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally {
                YALog.AppLog.Instance.End();
            }

            return ret;
        }

        /// <summary>
        /// RemoteConfig読み込み終了待ち設定
        /// </summary>
        public bool WaitReadAccessFinish()
        {
            // Blocks the calling thread for at most mWaitTimeoutSec seconds (30 by default, so
            // 30,000 ms) until ReceiveEventHandler signals a complete read.
            bool ret = false;
            try {
                YALog.AppLog.Instance.Start();

                // 終了一時停止
                mRemoteConfigAccessFinished.WaitOne(mWaitTimeoutSec * 1000);

                // true is returned whether the event was signalled or the wait timed out; because
                // the event is auto-reset, a Set that arrives before anyone waits stays signalled
                // and releases the next WaitOne at once.
                ret = true;
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally{
                YALog.AppLog.Instance.End();
            }
            return ret;
        }

        /// <summary>
        /// 指定時間待機
        /// </summary>
        /// <param name="milliSec">寝る時間</param>
        /// <returns>実行中のタスク</returns>
        public Task WaitTime(int milliSec)
        {
            // Task.Delay completes after the given milliseconds; -1 waits indefinitely and other
            // negative values throw ArgumentOutOfRangeException.
            return Task.Delay(milliSec);
        }

        /// <summary>
        /// Creates and shows the WPF window on the calling thread, which therefore must be the UI
        /// thread, and returns without waiting. Unlike UpdateRemoteConfigDataAsync it leaves the
        /// retry count as it is.
        /// </summary>
        public void StartReadAccess()
        {
            // remote config初期化
            InitializeRemoteConfigData();

            // 読み込み処理開始
            mRemoteConfigWindow.StartRemoteConfigAccess();
        }

        /// <summary>
        /// Runs one full refresh: resets the retry count, builds the window on the UI thread, waits
        /// for completion on a pool thread, then closes the window and re-enables the timer.
        /// </summary>
        public async Task<bool> UpdateRemoteConfigDataAsync()
        {
            bool isSuccess = false;
            try {
                YALog.AppLog.Instance.Start();
                // Clearing first gives every refresh its full number of retries, whatever earlier
                // reads used.
                mRetryWatcher.Clear();

                // Invoke runs synchronously on the UI thread, so the window exists and the read
                // has started before the wait below begins; the timer calls this method from a
                // pool thread, where the window cannot be created.
                Application.Current.Dispatcher.Invoke(() => {
                    // remote config初期化
                    InitializeRemoteConfigData();

                    // 読み込み処理開始
                    mRemoteConfigWindow.StartRemoteConfigAccess();

                });

                // 読み込み処理終了まで待機
                if (!await Task.Run(() => WaitReadAccessFinish())) {
                    // Reached only when the wait itself threw; a timeout still counts as success,
                    // so the window is closed either way.
                    YALog.AppLog.Instance.Error("UpdateRemoteConfigData - Wait error.");
                }
                // The close is queued at Background priority, so the window can still exist
                // briefly after this call.
                FinishAccess();
                // isSuccess means no exception escaped, not that all five objects were received.
                isSuccess = true;
                // UpdateSettings stopped the timer before this refresh, so it is re-enabled here
                // for the next cycle.
                StartAutoUpdateTimer();
            }
            catch(Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally {
                YALog.AppLog.Instance.End();
            }
            return (isSuccess);
        }

        /// <summary>
        /// 失敗した時のデータ初期化
        /// </summary>
        public void SetFailAccessData()
        {
            try {
                // When no external-link data was received, one Information entry dated today with
                // a resource caption is added in place of the remote data. While IsError is true
                // the getter returns null, the access throws, and the catch logs it without adding
                // anything.
                if (!TopExternalLinkList.IsInitialized) {
                    List<ContentItem> contentList = new List<ContentItem>() {
                            new ContentItem() {
                                StartDate = DateTime.Now.ToString("yyyy-MM-dd"),
                                Caption = Resources.ID000_19
                            }
                        }; 
                    TopExternalLinkList.Data.Add(new TopExternalLinkListData() {
                        Title = YAContentType.Information.ToString(),
                        ContentType = YAContentType.Information.ToString(),
                        ContentList = contentList
                    });
                }
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
        }

        /// <summary>
        /// RemoteConfig読み込み状況
        /// </summary>
        private bool IsFinished()
        {
            // Complete only when each of the five registered objects reports IsInitialized; one
            // missing key sends the Finish event down the retry path.
            return (mRemoteConfigDataList.All((eachData) => eachData.Value.IsInitialized));
        }

        /// <summary>
        /// RemoteConfigデータクリア
        /// </summary>
        private void ClearAllRemoteConfigData()
        {
            YALog.AppLog.Instance.Start();
            // All visits the entries in turn and stops at the first call that returns false, so
            // later entries are cleared only while each earlier ClearInitializedStatus returns
            // true.
            mRemoteConfigDataList.All((eachData) => eachData.Value.ClearInitializedStatus());

            // Resetting IsError lets the public getters return data again after an earlier
            // failure.
            IsError = false;
            YALog.AppLog.Instance.End();
        }

        /// <summary>
        /// 受け取ったRemoteConfigの文字列をJsonに変換（パース）
        /// </summary>
        /// <param name="receiveData">受け取り値</param>
        /// <param name="keyString">パース結果（キー）</param>
        /// <param name="valueJsonString">パース結果（バリュー）</param>
        private void ParseRemoteConfigStringToJson(string receiveData, out string keyString, out string valueJsonString)
        {
            keyString = string.Empty;
            valueJsonString = string.Empty;
            // The first separator splits key from value, so separators inside the JSON stay in the
            // value: with ",", "TopBlogList,{"a":1,"b":2}" gives index 11, key "TopBlogList" and a
            // value of length 25 - 11 - 1 = 13, which is {"a":1,"b":2}.
            int index = receiveData.IndexOf(mSeparator);
            // An index of 0 (empty key) or -1 (no separator) leaves both outputs empty. A null
            // receiveData throws at IndexOf, and ReceiveDataHandler's catch turns that into
            // IsError.
            if (0 < index) {
                keyString = receiveData?.Substring(0, index);
                valueJsonString = receiveData?.Substring(index + 1, receiveData.Length - keyString.Length -1);
                YALog.AppLog.Instance.Trace("key=[" + keyString + "] jsonString=[" + valueJsonString + "]");
            }
        }

        /// <summary>
        /// データ受信ハンドラー
        /// </summary>
        /// <param name="receiveData">受取データ（【Name】,【Value(Json)】で渡される想定）</param>
        private void ReceiveDataHandler(string receiveData)
        {
            try {
                YALog.AppLog.Instance.Start();
                string keyString = string.Empty, valueJsonString = string.Empty;

                // データ分割
                ParseRemoteConfigStringToJson(receiveData: receiveData, keyString: out keyString, valueJsonString: out valueJsonString);

                // Reached when the separator is missing, comes first, or comes last; nothing is
                // stored and IsError is not set.
                if ((string.IsNullOrEmpty(keyString)) || (string.IsNullOrEmpty(valueJsonString))) {
                    YALog.AppLog.Instance.OutputLogError("ReceiveDataHandler - receive data error : [" + ((string.IsNullOrEmpty(keyString)) ? ("keyString") : ("valueJsonString")) + " is null]");
                    return;
                }

                // 登録名称からデータ区分抽出
                string keyName = mKeyNameArray.FirstOrDefault((name) => (name.Equals(keyString)));
                // The key must equal a registered type name exactly, including case; unknown names
                // are logged and ignored.
                if (string.IsNullOrEmpty(keyName)) {
                    YALog.AppLog.Instance.OutputLogError("ReceiveDataHandler - receive data error : [" + keyString + " is not found in KeyNameList]");
                    return;
                }

                // Jsonからデータクラス作成
                RemoteConfigBaseData eachData = mRemoteConfigDataList[keyName];
                // Locking the instance the public getters lock keeps readers from seeing an object
                // halfway through SetData.
                lock (eachData) {
                    // A false result from SetData is only logged; IsError is not set.
                    if (!eachData.SetData(valueJsonString)) {
                        YALog.AppLog.Instance.OutputLogError("ReceiveDataHandler - receive data set error");
                    }
                }

            }
            catch (Exception ex) {
                // Any exception here marks the accessor as failed, so all five getters return null
                // until the next Initialize event clears the flag.
                IsError = true;
                YALog.AppLog.Instance.OutputLogError("ReceiveDataHandler - exception occurred\n" + ex.ToString());
            }
            finally {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// イベント受信ハンドラー
        /// </summary>
        /// <param name="type">受取イベント</param>
        private void ReceiveEventHandler(RemoteConfigAccessWindow.EventType type)
        {
            YALog.AppLog.Instance.Start();

            switch (type) {
                // On Initialize every object's received state and IsError are cleared, so the
                // completion check below counts only data that arrives after this event.
                case RemoteConfigAccessWindow.EventType.Initialize:
                    ClearAllRemoteConfigData();
                    break;
                case RemoteConfigAccessWindow.EventType.Finish:
                    // With data missing, the current window is closed first and a new one may
                    // follow. The completion event stays unsignalled, so a waiter keeps waiting
                    // until a later read completes or its timeout expires.
                    if (!this.IsFinished()) {
                        // 未受信があるため終了
                        FinishAccess();

                        // リトライ判定
                        RetryRemoteConfigAccess();
                    }
                    else {
                        // 読み込み終了
                        mRemoteConfigAccessFinished.Set();
                        IsInitialized = true;
                    }
                    break;
                default:
                    break;
            }
            YALog.AppLog.Instance.End();
        }

        /// <summary>
        /// RemoteConfigアクセスリトライ
        /// </summary>
        private void RetryRemoteConfigAccess()
        {
            YALog.AppLog.Instance.Start();
            // The attempt is counted before the check, so RetryWatcher's limit includes this
            // failed read.
            mRetryWatcher.CountUp();

            // Once no retry is allowed nothing more happens: the data received so far stays, and
            // WaitReadAccessFinish returns only by timeout.
            if (mRetryWatcher.IsRequired()) {
                // リトライ (this runs on a pool thread; the wait also lets the queued close of
                // the old window run before the new one is made)
                mRetryWatcher.WaitIntervalAsync().Wait();

                // Invoke blocks this thread until the new window exists and its read has started
                // on the UI thread.
                Application.Current.Dispatcher.Invoke(() => {
                    // remote config初期化
                    InitializeRemoteConfigData();

                    // 再試行
                    mRemoteConfigWindow.StartRemoteConfigAccess();
                });
            }
            YALog.AppLog.Instance.End();
        }

        /// <summary>
        /// エラーハンドラー
        /// </summary>
        /// <param name="ex">エラー情報</param>
        private void ErrorHandler(Exception ex)
        {
            // Only logs and sets IsError; it neither closes the window nor signals completion, and
            // the getters return null until a later Initialize event.
            YALog.AppLog.Instance.OutputLogInformation("ErrorHandler - Exception occureed during remote config access." + "\n" + ex.ToString());
            IsError = true;
        }

        /// <summary>
        /// RemoteConfig読み出し終了
        /// </summary>
        public void FinishAccess()
        {
            // Can be called from any thread, because the close itself is posted to the UI
            // dispatcher.
            try {
                YALog.AppLog.Instance.Start();
                // The window is captured now because the close runs later, after other queued UI
                // work, and by then a retry may already have stored a newer window.
                RemoteConfigAccessWindow window = mRemoteConfigWindow;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        window?.Close();
                        // The field is cleared only if it still refers to the closed window, so a
                        // window created in between is kept.
                        if (mRemoteConfigWindow == window) {
                            mRemoteConfigWindow = null;
                        }
                    }), DispatcherPriority.Background);
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally {
                YALog.AppLog.Instance.End();
            }
        }

        #region 定期更新機能

        /// <summary>
        /// 定期更新タイマー初期化
        /// </summary>
        /// <param name="interval">更新間隔</param>
        private void SetAutoUpdateTimer(int interval)
        {   
            mAutoUpdateTimer.Interval = interval;
            // AutoReset would repeat the tick every interval, but UpdateSettings stops the timer
            // at each tick and the refresh re-enables it.
            mAutoUpdateTimer.AutoReset = true;
            // Removing before adding keeps exactly one subscription, even though this runs on
            // every initialization and retry.
            mAutoUpdateTimer.Elapsed -= this.UpdateSettings;
            mAutoUpdateTimer.Elapsed += this.UpdateSettings;
        }

        /// <summary>
        /// 定期更新タイマー開始
        /// </summary>
        private void StartAutoUpdateTimer()
        {
            // Enabled = true and Start() have the same effect here.
            mAutoUpdateTimer.Enabled = true;
            mAutoUpdateTimer.Start();
        }

        /// <summary>
        /// 定期更新タイマー停止
        /// </summary>
        private void StopAutoUpdateTimer()
        {
            mAutoUpdateTimer.Enabled = false;
            mAutoUpdateTimer.Stop();
        }

        /// <summary>
        /// 定期更新イベント
        /// </summary>
        private void UpdateSettings(object sender, EventArgs e)
        {
            try {
                YALog.AppLog.Instance.Start();
                // Stopping first keeps another tick from starting a second refresh while this one
                // runs. Elapsed fires on a pool thread by default, which is why the refresh goes
                // through the dispatcher, and the returned task is not awaited.
                StopAutoUpdateTimer();
                // 定期更新開始
                UpdateRemoteConfigDataAsync();
            }
            catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex);
            }
            finally {
                YALog.AppLog.Instance.End();
            }
        }
        #endregion
    }
}
