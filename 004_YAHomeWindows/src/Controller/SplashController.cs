/*
 * Runs the application's startup sequence behind a splash screen and reports its progress to
 * listeners through events. Startup calls the steps in a fixed order: version check, application
 * ID check, initial information, remote config, web and cover image downloads, image loading, then
 * the rendering dialog and the completion event. Later steps read what earlier ones stored in
 * shared singletons: the initial information feeds the cover list, image loading and the rendering
 * check, and the remote config lists supply the banner and blog URLs. Cover downloads share the
 * mPendingCoverDesignData map, which collecting the covers fills with deferred record updates and
 * the download step consumes.
 */
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Dialog;
using YALog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// 起動制御主処理です。
    /// </summary>
    public class SplashController
    {
        #region 内部定義
        /// <summary>
        /// Raised by Startup with the exception that ended the sequence early.
        /// </summary>
        public delegate void ErrorHandler(Exception ex);
        /// <summary>
        /// Receives a progress value; Startup sends 0, 20, 40, 60, 80, 90 and 100 in that order.
        /// </summary>
        public delegate void ProgressEventHandler(int number);
        /// <summary>
        /// Receives the current and latest version strings when VersionUtil.Compare reports that an
        /// update applies.
        /// </summary>
        public delegate void AppUpdatingHandler(string currentVer, string latestVer);

        #endregion

        #region イベント定義/メンバー変数
        public event ErrorHandler OnError;
        public event ProgressEventHandler OnProgress;
        /// <summary>
        /// Raised only after every step has run and the rendering dialog has been handled; it is
        /// not raised when Startup ends in its catch block.
        /// </summary>
        public event EventHandler OnComplete;

        public event AppUpdatingHandler AppUpdating;

        /// <summary>
        /// One accessor shared by the version, application ID, initial information and cover
        /// thumbnail requests.
        /// </summary>
        private readonly WebApiAccessor mAccessor;

        /// <summary>
        /// Keyed by "categoryId:designId"; each action records a new checksum for a cover that
        /// needs downloading. CollectCoverImageUrlAndSavePath fills it, and GetCoverImagesAsync
        /// runs the entries whose download succeeded and then clears it, so it is only meaningful
        /// between those two calls.
        /// </summary>
        private readonly Dictionary<string, Action> mPendingCoverDesignData = new Dictionary<string, Action>();

        #endregion

        public SplashController()
        {
            mAccessor = new WebApiAccessor();
        }

        /// <summary>
        /// Startupメニューから起動します。
        /// </summary>
        public async void Startup()
        {
            // Most steps catch and log their own exceptions and return false, and Startup does not
            // check those results, so the sequence continues after them. Exceptions that do reach
            // this catch, such as ones thrown inside GetRemoteConfigDataAsync, stop the sequence
            // before the completion event.
            try
            {
                AppLog.Instance.Start();

                UpdateProgress(0);

                // アプリバージョンアップチェック
                VersionUpApplication();
                UpdateProgress(20);

                // 端末固有IDのチェック
                CheckApplicationId();
                UpdateProgress(40);

                // 初期情報の取得
                GetInitialInformation();
                UpdateProgress(60);

                // リモートコンフィグ情報の取得
                if (!(await GetRemoteConfigDataAsync()))
                {
                    // Runs only when the wait failed or the accessor did not end up initialized.
                    GetRemoteConfigData_Fail();
                }
                UpdateProgress(80);

                //Web関係の画像を取得
                await GetWebImagesAsync();
                // Must follow GetInitialInformation, because the cover list is built from the
                // initial information it stored.
                await GetCoverImagesAsync();
                UpdateProgress(90);

                //画像ロード開始
                StartLoadImage();
                UpdateProgress(100);

                CloseSplashWindow();
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
                OnError(ex);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// アプリケーションのバージョンを判定します。
        /// </summary>
        private void VersionUpApplication()
        {
            try
            {
                AppLog.Instance.Start();

                //// バージョン情報を取得する.
                VersionInfoResponse response = this.mAccessor.GetVersionInfo();
                // If the response fails CheckResponse, nothing is logged and the application is
                // treated as current.
                if (response.CheckResponse())
                {
                    string current = RetailerInfoDataAccessor.Instance.AppVer;
                    string latest = response.Application.Version;
                    if (VersionUtil.Compare(current, latest))
                    {
                        AppLog.Instance.OutputLogTrace("アプリケーションを [" + current + "] -> [" + latest + "] にバージョンアップします");
                        // Listeners run synchronously here, before the application ID check
                        // begins.
                        AppUpdating(current, latest);
                    }
                    else
                    {
                        AppLog.Instance.OutputLogTrace("アプリケーションは最新版 [" + current + "] です");
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged, so an unreachable version service does not block
                // startup.
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 端末固有IDのチェックを行います。
        /// </summary>
        /// <returns>
        ///	true		：成功
        /// false		：失敗
        /// </returns>
        private bool CheckApplicationId()
        {
            // Returns true when a stored ID already exists or when a newly issued ID is saved, in
            // which case it returns the result of Save.
            bool result = false;

            try
            {
                AppLog.Instance.Start();

                string applicationId = UserSettingsAccessor.Instance.Settings.ApplicationId;

                if (string.IsNullOrEmpty(applicationId))
                {
                    //端末固有ID取得処理
                    AppLog.Instance.OutputLogTrace("ApplicationId が見つかりません...");

                    ApplicationIdResponse response = this.mAccessor.GetApplicationId();
                    // A nonzero Result leaves the setting empty, so the next launch requests an ID
                    // again.
                    if (response.Result == 0)
                    {
                        applicationId = response.ApplicationId;
                        UserSettingsAccessor.Instance.Settings.ApplicationId = applicationId;
                        result = UserSettingsAccessor.Instance.Save();

                        AppLog.Instance.OutputLogTrace("ApplicationId: " + applicationId + " を保存しました");

                        //ログ出力
                        LogHelper.FirstSplashEventLog_Install();
                    }
                }
                else
                {
                    AppLog.Instance.OutputLogTrace("ApplicationId: " + applicationId + " が見つかりました");
                    result = true;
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

            return result;
        }

        /// <summary>
        /// リモートコンフィグ情報を取得します。
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        private async Task<bool> GetRemoteConfigDataAsync()
        {
            // There is no catch here, so exceptions propagate to Startup's catch after the finally
            // block has run.
            bool result = false;

            try
            {
                AppLog.Instance.Start("***** > RemoteConfig情報取得開始");

                // Read access must be started before waiting and ended with FinishAccess; the
                // finally block ensures that the access is released even when the wait throws.
                RemoteConfigAccessor.Instance.StartReadAccess();

                // Task.Run moves the blocking wait off the calling thread so the splash can keep
                // updating while it waits.
                result = await Task.Run(RemoteConfigAccessor.Instance.WaitReadAccessFinish);

                // 終了状態チェック
                if (!result)
                {
                    AppLog.Instance.Error("InitializeRemoteConfigData - Wait error.");
                }
            }
            finally
            {
                // ファイルロックを解除
                RemoteConfigAccessor.Instance.FinishAccess();

                AppLog.Instance.End("***** > RemoteConfig情報取得終了");
            }

            // Success needs both a completed wait and an initialized accessor; a wait that returns
            // true on an uninitialized accessor still counts as failure.
            return result && RemoteConfigAccessor.Instance.IsInitialized;
        }

        /// <summary>
        /// RemoteConfig情報取得に失敗した場合の処理です。
        /// </summary>
        private void GetRemoteConfigData_Fail()
        {
            // Shown modally, so the sequence pauses until the user closes the message.
            MessageHelper.ShowModal(Resources.ID000_18);

            // バナー情報取得時の失敗時の処理
            RemoteConfigAccessor.Instance.SetFailAccessData();
        }

        /// <summary>
        /// Webから画像をストレージに保存します
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        private async Task<bool> GetWebImagesAsync()
        {
            // Returns true only when every URL downloads with WebDataAccessResult.Success. An
            // exception leaves it false.
            bool isSuccess = false;

            try
            {
                AppLog.Instance.Start();

                string retailerId = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId;
                int parallelNumber = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber;

                // Web images are always downloaded again, unlike covers, which skip files whose
                // checksum matches.
                const bool isRewrite = true;

                //　前面Webダウンロードデータ用
                Dictionary<string, string> urlPathList = new Dictionary<string, string>();

                // Webデータのパスを収集
                urlPathList = CollectWebImageUrlAndSavePath(retailerId);

                // Web画像のパス情報を取得し、複数画像ファイルを保存
                using (var webAccessor = new WebDataAccessor())
                {
                    // Downloads run in parallel, with up to ParallelNumber requests taken from the
                    // system settings.
                    var resultList = await webAccessor.GetAllWebImageToStrageParallelAsync(urlPathList, parallelNumber, isRewrite);
                    
                    isSuccess = true;

                    //エラー確認用
                    List<string> urlList = new List<string>(urlPathList.Keys);
                    // Pairs each result with the URL at the same position in urlPathList.Keys, so
                    // the results array must follow the order of the dictionary's keys. The keys
                    // come from a dictionary and are therefore distinct.
                    var keyResultList = Enumerable.Range(0, resultList.Length).ToDictionary(i => urlList.ToArray()[i], i => resultList[i]);
                    keyResultList.AsParallel().ForAll(eachPair =>
                    {
                        if (eachPair.Value != WebDataAccessResult.Success)
                        {
                            AppLog.Instance.Error("GetWebImages - Web access errror : url=" + eachPair.Key + " result=" + eachPair.Value.ToString());
                            // Every failing URL is logged; a single failure is enough to make the
                            // method return false.
                            isSuccess = false;
                        }
                    });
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

            return isSuccess;
        }

        /// <summary>
        /// Cover画像をストレージに保存します
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        private async Task<bool> GetCoverImagesAsync()
        {
            // Returns true only when every cover request returns Result 0. An exception leaves it
            // false and skips the record updates and Save.
            bool isSuccess = false;

            try
            {
                AppLog.Instance.Start();

                var retailerId = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.RetailerId;
                var parallelNumber = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ParallelNumber;

                List<HalfCoverThumbnailItem> paramList = new List<HalfCoverThumbnailItem>();

                // サムネイルにWeb問い合わせ用データのURL、パスを収集
                paramList = CollectCoverImageUrlAndSavePath(retailerId);

                // サムネイル画像のパス情報を取得し、複数画像ファイルを保存
                HalfCoverThumbnailResponse[] resultList = await
                    mAccessor.GetHalfCoverThumbnailParallelAsync(paramList, parallelNumber);
                isSuccess = true;

                List<string> categoryDesignList = new List<string>();
                paramList.ForEach(eachParam =>
                {
                    // This error-log key joins the category and design IDs with no separator,
                    // unlike the colon key used for the pending updates.
                    categoryDesignList.Add(eachParam.CoverCategoryId + eachParam.DesignId);
                });

                //エラー確認用
                var keyResultList = Enumerable.Range(0, resultList.Length).ToDictionary(i => categoryDesignList.ToArray()[i], i => resultList[i]);
                keyResultList.AsParallel().ForAll(eachPair =>
                {
                    if (eachPair.Value.Result != 0)
                    {
                        AppLog.Instance.Error("GetCoverImages - Web access errror : category,design=" + eachPair.Key + " result=" + eachPair.Value.Result.ToString());
                        isSuccess = false;
                    }
                });

                // 取得に成功した画像のみ管理情報を記録
                for (int i = 0; i < resultList.Length; i++)
                {
                    Action pending;
                    // For example, if the download of category C1, design D5 succeeds and a
                    // pending entry exists for "C1:D5", its new checksum is recorded. A failed
                    // download leaves the old checksum in place, so the cover counts as changed
                    // again on the next launch.
                    if (resultList[i].Result == 0 && mPendingCoverDesignData.TryGetValue(paramList[i].CoverCategoryId + ":" + paramList[i].DesignId, out pending))
                    {
                        pending();
                    }
                }
                // Clearing here keeps entries from one run from being applied in a later call.
                mPendingCoverDesignData.Clear();
                // Saves the design records once, after all successful updates have been applied.
                DesignDataAccessor.Instance.Save();
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }

            return isSuccess;
        }

        /// <summary>
        /// 画像ロードを開始します
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        private bool StartLoadImage()
        {
            // Returns true only when both loaders return 0.
            bool result = false;

            try
            {
                AppLog.Instance.Start();

                // カバー画像とアイコン画像の読み込みを始める
                if (InitialInfoDataAccessor.Instance.LoadAllCoverImages() != 0)
                {
                    // Stops at the first loader that does not return 0, so icons are not loaded
                    // when the cover load fails.
                    return result;
                }
                if (InitialInfoDataAccessor.Instance.LoadAllIconImages() != 0)
                {
                    return result;
                }

                result = true;
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }

            return result;
        }

        /// <summary>
        /// Webから画像ファイルのURLとストレージ保存パスを収集します。
        /// </summary>
        /// <param name="retailerId">[I] 事業者ID</param>
        /// <returns>
        ///	Key：Web画像のURL、Value：保存可能パス
        /// </returns>
        private Dictionary<string, string> CollectWebImageUrlAndSavePath(string retailerId)
        {
            // Maps each image URL to its local file path. An exception returns whatever entries
            // were added before it.
            var urlPathList = new Dictionary<string, string>();

            try
            {
                AppLog.Instance.Start();

                // バナー
                var bannerList = RemoteConfigAccessor.Instance.TopBannerList;
                var bannerFolderPath = PathUtil.GetBannerFolderPath(retailerId);

                if (!Directory.Exists(bannerFolderPath))
                {
                    Directory.CreateDirectory(bannerFolderPath);
                }

                // The banner list is processed first, so a URL that also appears in the blog list
                // keeps its banner folder path.
                foreach (TopBannerListData listItem in bannerList.Data)
                {
                    if (!string.IsNullOrEmpty(listItem.ImageUrl) && !urlPathList.ContainsKey(listItem.ImageUrl))
                    {
                        // The local name is the last segment of the URL, so "x/y/a.png" is saved
                        // as "a.png" in the banner folder.
                        var bannerFileFullPath = Path.Combine(bannerFolderPath, Path.GetFileName(listItem.ImageUrl));
                        urlPathList.Add(listItem.ImageUrl, bannerFileFullPath);
                    }
                }

                // ブログ
                var blogList = RemoteConfigAccessor.Instance.TopBlogList;
                var sampleFolderPath = PathUtil.GetSampleFolderPath(retailerId);

                if (!Directory.Exists(sampleFolderPath))
                {
                    Directory.CreateDirectory(sampleFolderPath);
                }

                foreach (TopBlogListData listItem in blogList.Data)
                {
                    if (!string.IsNullOrEmpty(listItem.ImageUrl) && !urlPathList.ContainsKey(listItem.ImageUrl))
                    {
                        var bannerFileFullPath = Path.Combine(sampleFolderPath, Path.GetFileName(listItem.ImageUrl));
                        urlPathList.Add(listItem.ImageUrl, bannerFileFullPath);
                    }
                }

                // アイコン(画像ロードAPIに修正)
                var iconFolderPath = PathUtil.GetIconFolderPath(retailerId);

                if (!Directory.Exists(iconFolderPath))
                {
                    Directory.CreateDirectory(iconFolderPath);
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

            return urlPathList;
        }

        /// <summary>
        /// カバー画像の問い合わせ情報とストレージ保存パスを収集します。
        /// </summary>
        /// <param name="retailerId">[I] 事業者ID</param>
        /// <returns>
        ///	カバー画像の問い合わせ情報リスト
        /// </returns>
        private List<HalfCoverThumbnailItem> CollectCoverImageUrlAndSavePath(string retailerId)
        {
            var resultList = new List<HalfCoverThumbnailItem>();

            try
            {
                AppLog.Instance.Start();

                // When no initial information is stored, an empty list is returned and no covers
                // are requested.
                var coverList = InitialInfoDataAccessor.Instance.InitialInfo;

                if (coverList == null)
                {
                    return resultList;
                }

                var coverFolderPath = string.Empty;
                var imageFormat = ".png";

                foreach (CoverDesignCategoryItem coverCategoryList in coverList.CoverDesignCategoryList)
                {
                    foreach (DesignIdItem designIdList in coverCategoryList.DesignIdList)
                    {
                        // Items with an empty category or design ID are skipped and get no
                        // request, path or pending entry.
                        if (!string.IsNullOrEmpty(coverCategoryList.DesignCategoryId) && !string.IsNullOrEmpty(designIdList.DesignId))
                        {
                            // 問い合わせ情報
                            var imageData = new HalfCoverThumbnailItem();
                            imageData.CoverCategoryId = coverCategoryList.DesignCategoryId;
                            imageData.DesignId = designIdList.DesignId;

                            coverFolderPath = PathUtil.GetCoverFolderPath(retailerId, coverCategoryList.DesignCategoryId);

                            // カテゴリフォルダが存在しない場合、生成
                            if (!Directory.Exists(coverFolderPath))
                            {
                                Directory.CreateDirectory(coverFolderPath);
                            }

                            // Covers are saved as "<designId>.png" inside a folder for their
                            // category.
                            var coverFileFullPath = Path.Combine(coverFolderPath, designIdList.DesignId + imageFormat);

                            // 判定キーの生成
                            var checkSumKeyValue = imageData.CoverCategoryId + ":" + imageData.DesignId;

                            // 取得済みの画像情報取得
                            var designData = DesignDataAccessor.Instance.GetCoverDesignData(checkSumKeyValue);
                            // A design with no saved record gives a null checksum, which never
                            // matches, so its cover is downloaded.
                            var checkSum = designData?.CheckSum;

                            // チェックサムの情報が一致しない場合は、更新対象に
                            if (File.Exists(coverFileFullPath) && designIdList.CheckSum.Equals(checkSum))
                            {
                                imageData.IsRewrite = false;
                            }
                            else
                            {
                                // 上書きする際に情報ログ
                                AppLog.Instance.Trace("checkSum:" + checkSum + " - " + designIdList.CheckSum);

                                // 管理情報記録（取得済みデータファイルの情報も更新）
                                mPendingCoverDesignData[checkSumKeyValue] = () => DesignDataAccessor.Instance.SetCoverDesignData(checkSumKeyValue, designIdList.CheckSum, designData);
                            }

                            imageData.StoragePath = coverFileFullPath;
                            resultList.Add(imageData);
                            // Also writes the path back into the initial information, which
                            // StartLoadImage later reads through the same accessor.
                            designIdList.FilePath = imageData.StoragePath;
                        }

                    }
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

            return resultList;
        }

        /// <summary>
        /// Thumbnailsフォルダ内のデータを削除します
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        [Obsolete("廃止")]
        private bool DeleteThumbnailTempFiles()
        {
            bool result = false;

            try
            {
                AppLog.Instance.Start();

                DirectoryInfo di = new DirectoryInfo(PathUtil.GetThumbnailsFolderPath());

                // Searches every subfolder of the Thumbnails folder for files whose names end in
                // "Temp.jpg".
                foreach (FileInfo file in di.GetFiles("*Temp.jpg", SearchOption.AllDirectories))
                {
                    if (file.Exists)
                    {
                        if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            // Delete fails on read-only files, so the attribute is cleared first.
                            file.Attributes = FileAttributes.Normal;
                        }

                        file.Delete();
                    }
                }

                result = true;
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }

            return result;
        }

        /// <summary>
        /// 初期情報取得を行います。
        /// </summary>
        /// <returns>
        ///	true		：成功
        ///	false		：失敗
        /// </returns>
        private bool GetInitialInformation()
        {
            bool result = false;

            try
            {
                AppLog.Instance.Start();

                // 初期情報を取得する
                InitialInfoResponse response = this.mAccessor.GetInitialInfo();

                // On failure the stored initial information is left as it was.
                if (!response.CheckResponse())
                {
                    //初期情報取得失敗
                    string message = Resources.ID000_06;
                    // DialogController has no window until MainWindow exists, so the splash shows
                    // the message itself, as GetRemoteConfigData_Fail does. The caller does not stop
                    // on this.
                    MessageHelper.ShowModal(message);

                    return result;
                }

                //データの取込
                InitialInfoDataAccessor.Instance.SetData(response.InitialInfo);

                result = true;
            }
            catch (Exception exception)
            {
                AppLog.Instance.Error(exception);
            }
            finally
            {
                AppLog.Instance.End();
            }

            return result;
        }

        #region UI制御メソッド
        /// <summary>
        /// ProgressBarの状態を通知する。
        /// </summary>
        /// <param name="number">[I] 進捗</param>
        private void UpdateProgress(int number)
        {
            // The check lets Startup run with no progress listener attached.
            if (OnProgress != null)
            {
                OnProgress(number);
            }
        }

        /// <summary>
        /// スプラッシュ画面を閉じます。
        /// </summary>
        private void CloseSplashWindow()
        {
            // Direct3Dエラーダイアログ表示
            RenderingSettingDialog();

            // メインを表示
            if (OnComplete != null)
            {
                OnComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 描画方式の設定方法ダイアログを表示する
        /// </summary>
        private static void RenderingSettingDialog()
        {
            // 初回起動時に今後表示しない場合
            // ソフトウェア設定にしている場合
            AppSetting appSetting = UserSettingsAccessor.Instance.Settings.AppSetting;
            // Returns without asking when the user has opted out or already uses software
            // rendering.
            if (appSetting.IsSkipRenderingDialog || appSetting.IsSoftWareRendering)
            {
                return;
            }

            // 情報から判定
            if (!InitialInfoDataAccessor.Instance.CheckRenderingTarget())
            {
                // The setting is only changed in memory here.
                appSetting.IsSkipRenderingDialog = true;    // 対象外なので、以降表示しない
                return;
            }

            // ダイアログタイトル
            string title = Resources.ID308_06;
            // ダイアログメッセージ
            string message = Resources.ID308_07;

            // ダイアログボタンラベル
            string yesButtonText = Resources.ID301_07;
            string noButtonText = Resources.ID301_08;

            // The no-button label is passed before the yes-button label; the setup dialog opens
            // only when ShowConfirm returns true.
            if (MessageHelper.ShowConfirm(message, title, noButtonText, yesButtonText, null))
            {
                // ダイアログ表示
                RenderingSettingStartDialog dialog = new RenderingSettingStartDialog();
                dialog.Title = Resources.ID308_06;
                // Topmost keeps the dialog above the splash window while the sequence waits on it.
                dialog.Topmost = true;
                dialog.ShowDialog();
            }
        }

        #endregion
    }
}
