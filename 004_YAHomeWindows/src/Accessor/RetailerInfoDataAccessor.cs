/*
 * Loads the settings for one retailer, embedded as manifest resources, into a process-wide
 * singleton. Initialize records the retailer type and its integer id, then calls LoadData; after
 * one success, further calls return true without reloading, even for another retailer. LoadData
 * deserializes the retailer XML into RetailerInfoData, reads the Application Insights
 * configuration as text, and takes two version strings from the executing assembly. Any failure is
 * logged and reported as false, which leaves the accessor uninitialized so a later call tries
 * again.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using YALog;
using YAHomeWindows.Utility;
using YAHomeWindows.Common;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// リテーラー情報管理ファイル入出力用のクラス
    /// </summary>
    public class RetailerInfoDataAccessor
    {
        /// <summary>
        /// リテーラー種別
        /// </summary>
        public YAHomeWindows.Common.RetailerType RetailerType { get; private set; } = YAHomeWindows.Common.RetailerType.None;

        /// <summary>
        /// リソースファイル名書式
        /// </summary>
        private const string FORMAT = "YAHomeWindows.Resources._{0}.{1}";

        private const string FORMAT_DEBUG = "YAHomeWindows.Resources.{0}";


        /// <summary>
        /// Holds an empty default instance until LoadData succeeds and replaces it; Data returns
        /// this field.
        /// </summary>
        private RetailerInfoData data = new RetailerInfoData();

        /// <summary>
        /// リテーラー情報取得ファイル名
        /// </summary>
        private const string RetailerInfoFileName = "RetailerInformations.xml";

        /// <summary>
        /// アプリケーションインサイトファイル名
        /// </summary>
        private const string AppInsightsConfigName = "ApplicationInsights.config";

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static RetailerInfoDataAccessor singletonInstance = new RetailerInfoDataAccessor();

        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        public static RetailerInfoDataAccessor Instance
        {
            // The instance is created when the type is first initialized and is shared by every
            // caller.
            get { return singletonInstance; }
        }

        private bool isInitialized = false;

        /// <summary>
        /// 初期化済みフラグ
        /// </summary>
        public bool IsInitialized
        {
            get { return this.isInitialized; }
        }

        /// <summary>
        /// 通販バージョン
        /// </summary>
        public string AppVer { get; set; } = "1.0.0";

        /// <summary>
        /// 通販生成物のバージョン
        /// </summary>
        public string FileVer { get; set; } = "1.0.0.0";

        /// <summary>
        /// リテーラー情報
        /// </summary>
        public RetailerInfoData Data
        {
            get { return data; }
        }

        /// <summary>
        /// リテーラーID
        /// </summary>
        public int RetailerId { get; private set; } 

        /// <summary>
        /// アプリケーションインサイト設定ファイルの内容
        /// </summary>
        public string AppInsightsConfig { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="retailerType">リテーラー種別を指定</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        public bool Initialize(
            YAHomeWindows.Common.RetailerType retailerType)
         {

            bool result = false;

            try
            {
                // Once loading has succeeded, the retailerType argument is ignored.
                if (this.IsInitialized)
                {
                    result = true;
                    return result;
                }

                this.RetailerType = retailerType;
                // The enum's integer value selects the resource folder; for example a value of 3
                // gives "YAHomeWindows.Resources._3.RetailerInformations.xml".
                this.RetailerId = (int)this.RetailerType;

                result = this.LoadData();
                // A failed load leaves the flag false, so the next Initialize call retries with
                // its own retailer type.
                this.isInitialized = result;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }

            return result;
        }

        private bool LoadData()
        {
            bool result = false;

            try
            {
                // Any exception in these steps lands in the catch below, which makes the result
                // false.
                using (StreamReader sr = this.GetRetailerInfoFileStream())
                {
                    RetailerInfoData data = XmlUtil.Load<RetailerInfoData>(sr);
                    // A null parse result is turned into an exception so that it is handled like
                    // any other failure; in that case data keeps its earlier value.
                    this.data = data ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");
                }

                using (StreamReader sr = this.GetAppInsightsConfigStream())
                {
                    this.AppInsightsConfig = sr.ReadToEnd();
                }

                this.AppVer = this.GetAppVer();
                this.FileVer = this.GetAppVer(fieldCount: 4);

                result = true;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }

            return result;
        }

        private StreamReader GetRetailerInfoFileStream()
        {
            StreamReader sr = null;
            try
            {
                AppLog.Instance.Start();

                // GetManifestResourceStream returns null for an unknown resource name, and the
                // StreamReader constructor then throws; the catch logs this and the method returns
                // null.
                sr = new StreamReader(this.GetResourceStream(this.RetailerId, RetailerInfoFileName), Encoding.UTF8);
                if (sr == null)
                {
                    AppLog.Instance.Error("GetRetailerInfoFileStream - Get stream error");
                    return sr;
                }
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }
            finally
            {
                AppLog.Instance.End();
            }

            return sr;
        }

        private StreamReader GetAppInsightsConfigStream()
        {
            StreamReader sr = null;
            try
            {
                AppLog.Instance.Start();

                string filename = RetailerInfoDataAccessor.AppInsightsConfigName;

                sr = new StreamReader(this.GetResourceStream(this.RetailerId, filename), Encoding.UTF8);
                if (sr == null)
                {
                    AppLog.Instance.Error("GetAppInsightsConfigStream - Get stream error");
                    return sr;
                }
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex, "");
            }
            finally
            {
                AppLog.Instance.End();
            }

            return sr;
        }
        private Stream GetResourceStream(int retailerId, string resourceFileName)
        {
            // The retailer id fills the folder part of the name and the file name fills the last
            // part.
            string resourceFilePath = string.Format(FORMAT, retailerId, resourceFileName);
            AppLog.Instance.Trace("resourceFilePath:"+resourceFilePath);

            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceFilePath);
        }
        private Stream GetResourceStreamDebug(string resourceFileName)
        {
            string resourceFilePath = string.Format(FORMAT_DEBUG, resourceFileName);
            AppLog.Instance.Trace("resourceFilePath:" + resourceFilePath);

            return Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceFilePath);
        }
        private string GetAppVer(int fieldCount = 3)
        {
            // Version.ToString(n) returns the first n components of the version, joined by dots.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString(fieldCount);
        }
    }
}
