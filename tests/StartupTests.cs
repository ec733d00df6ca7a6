/*
 * Runs the application's startup steps in order against the files shipped with the tests: settings
 * and retailer data, the usage record, the output folders, the logger, the design data and a
 * free-space check. LoadSettingsAndRetailer and PlaceUsageRecord also serve other test classes as
 * setup. xUnit creates a new instance for each test and calls Dispose after it, which removes the
 * placed usage record and its .bak copy. The "App" collection keeps these tests from running
 * alongside others that use the same singletons and files.
 */
using System;
using System.IO;
using Microsoft.ApplicationInsights.Extensibility;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;
using Xunit;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// 起動処理（App.Initialize と Main の確認）を同梱ファイルで同じ順に進める
    /// </summary>
    [Collection("App")]
    public class StartupTests : IDisposable
    {
        /// <summary>設定ファイル読込と小売情報取得（Initialize の最初の二段）</summary>
        internal static SystemInfo LoadSettingsAndRetailer()
        {
            // Settings are loaded first because the retailer step reads its retailer id from them;
            // if Initialize returns false, the test fails here.
            ApplicationSettingsAccessor.Instance.Load();
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            Assert.True(RetailerInfoDataAccessor.Instance.Initialize(systemInfo.GetRetailerType()));
            return systemInfo;
        }

        /// <summary>インストーラーと同じく UsageRecord.xml を公共作業フォルダに置く</summary>
        internal static void PlaceUsageRecord()
        {
            Directory.CreateDirectory(PathUtil.GetPublicWorkFolderPath());
            // Overwrites any earlier copy, so each test starts with the shipped content of the
            // record.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UsageRecordAccessor.USAGE_RECORD_FILE_NAME), UsageRecordPath, true);
        }

        private static string UsageRecordPath => Path.Combine(PathUtil.GetPublicWorkFolderPath(), UsageRecordAccessor.USAGE_RECORD_FILE_NAME);

        public void Dispose()
        {
            foreach (var path in new[] { UsageRecordPath, UsageRecordPath + ".bak" })
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Initialize_RunsOnShippedFiles()
        {
            var systemInfo = LoadSettingsAndRetailer();
            // These assertions pin the shipped settings file to retailer id "0" and a local base
            // URL; the checks after them only require ordered ranges and positive counts.
            Assert.Equal("0", systemInfo.RetailerId);
            Assert.Equal("http://localhost:10000", systemInfo.BaseUrl);
            Assert.True(systemInfo.WindowSettings.WindowWidth.Medium < systemInfo.WindowSettings.WindowWidth.Large);
            Assert.True(systemInfo.WindowSettings.WindowHeight.Medium < systemInfo.WindowSettings.WindowHeight.Large);
            Assert.True(0 < systemInfo.AnalysisSettings.RetrySettings.RetryCount);
            Assert.True(0 < systemInfo.RemoteConfigSettings.AutoUpdateHour);
            Assert.Equal(",", systemInfo.RemoteConfigSettings.Separator);
            Assert.True(systemInfo.ImageSize.Min < systemInfo.ImageSize.Max && systemInfo.AspectRatio.Min < systemInfo.AspectRatio.Max);
            Assert.True(systemInfo.TermYear.Min < systemInfo.TermYear.Max && 0 < systemInfo.ImageSelect.Max);

            var retailer = RetailerInfoDataAccessor.Instance;
            // Retailer id "0" gives DravoNor, so that enum member has the value 0, as the
            // per-retailer test below requires.
            Assert.Equal(RetailerType.DravoNor, retailer.RetailerType);
            Assert.Equal("DravoNor", retailer.Data.Name);
            Assert.StartsWith("https://shop0.example", retailer.Data.Production.CartSettings.BaseUrl);
            // Main の AppInsights 初期化が受け取る設定
            Assert.NotNull(TelemetryConfiguration.CreateFromConfiguration(retailer.AppInsightsConfig));

            // 使用実績：初回は記録なし→追記して保存
            PlaceUsageRecord();
            var usage = UsageRecordAccessor.Instance;
            usage.Load();
            // The shipped record has no entry for the current user. After AddUsageRecord and a
            // reload, the list holds exactly the current user name.
            Assert.False(usage.CheckUsageRecord());
            usage.AddUsageRecord();
            usage.Load();
            Assert.True(usage.CheckUsageRecord());
            Assert.Equal(Environment.UserName, usage.Settings.UsageRecordList);

            // 出力フォルダ
            var workFolder = PathUtil.GetWorkFolderPath();
            // Each Create call returns the folder it made, and that folder must equal the matching
            // PathUtil path.
            Assert.Equal(PathUtil.GetAlbumDirectory(), DirectoryUtil.CreateAlbumsFolder());
            Assert.Equal(PathUtil.GetThumbnailsFolderPath(), DirectoryUtil.CreateThumbnailsFolder());
            Assert.True(Directory.Exists(PathUtil.GetThumbnailsFolderPath()));

            // ロガーは作業フォルダ内の設定フォルダへ
            var logSettings = systemInfo.LogSettings;
            // GetLogFolderPath turns the configured log path into a folder inside the work folder,
            // so the file is expected at workFolder\Log\YAHomeWindows_ followed by the date and
            // .txt.
            logSettings.LogPath = PathUtil.GetLogFolderPath(logSettings.LogPath);
            YALog.AppLog.Instance.SetLogSettings(logSettings);
            YALog.AppLog.Instance.Info("起動テスト");
            var logFiles = YALog.AppLog.Instance.GetLogFilePathList();
            Assert.Contains(Path.Combine(workFolder, "Log", "YAHomeWindows_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"), logFiles);

            // デザイン情報（初回は空リストのファイルを作る）
            DesignDataAccessor.Instance.Load();
            Assert.NotNull(DesignDataAccessor.Instance.DesignDataList);
            Assert.True(File.Exists(Path.Combine(workFolder, DesignDataAccessor.DESIGN_DATA_FILE_NAME)));

            // 空きHDD容量の確認
            Assert.True(DriveUtil.CheckHDDCapacity(systemInfo.HDDCapacity.ErrorThreshold));
            // A threshold of int.MaxValue is expected to fail, which covers the false result.
            Assert.False(DriveUtil.CheckHDDCapacity(int.MaxValue));
        }

        [Fact]
        public void RetailerStep_LoadsEveryRetailer_AndFailsForUnknownId()
        {
            foreach (RetailerType type in Enum.GetValues(typeof(RetailerType)))
            {
                // 初期化済みのシングルトンを避け、新しいインスタンスで読む
                var accessor = (RetailerInfoDataAccessor)Activator.CreateInstance(typeof(RetailerInfoDataAccessor), true);
                // None has no id of its own, so "5", an id with no retailer, stands in for it;
                // GetRetailerType must map it to None, and Initialize must return false.
                var systemInfo = new SystemInfo { RetailerId = type == RetailerType.None ? "5" : ((int)type).ToString() };
                Assert.Equal(type, systemInfo.GetRetailerType());
                Assert.Equal(type != RetailerType.None, accessor.Initialize(systemInfo.GetRetailerType()));
                if (type == RetailerType.None)
                {
                    Assert.Null(accessor.AppInsightsConfig);
                    continue;
                }
                Assert.Equal((int)type, accessor.Data.Id);
                Assert.Equal(type.ToString(), accessor.Data.Name);
                // Corporate colors must be '#' followed by eight uppercase hex digits, e.g.
                // #FF0A1B2C.
                Assert.Matches("^#[0-9A-F]{8}$", accessor.Data.CorporateColor);
            }
        }

        [Fact]
        public void MissingUsageRecord_FailsStartup()
        {
            LoadSettingsAndRetailer();
            File.Delete(UsageRecordPath);
            // Without the record file, Load throws InvalidOperationException, which the test
            // treats as a failed startup.
            Assert.Throws<InvalidOperationException>(() => UsageRecordAccessor.Instance.Load());
        }
    }
}
