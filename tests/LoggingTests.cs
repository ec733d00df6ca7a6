/*
 * Checks usage telemetry with the shipped configuration, which has no instrumentation key.
 * Initialization follows the application's startup. The helper's private static TelemetryClient is
 * then read by reflection so that its global properties can be inspected. The properties for one
 * event are added, the event is tracked, and the properties are removed, as the logging helper
 * does. Sending a trace and flushing must both finish without an exception.
 */
using System;
using System.Reflection;
using Microsoft.ApplicationInsights;
using YAHomeWindows.Accessor;
using YAHomeWindows.Helper;
using YAHomeWindows.Helper.Converter;
using YAHomeWindows.Helper.Creater;
using Xunit;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// 利用状況の送信（ApplicationInsightsHelper）を同梱のキーなし設定で確かめる
    /// </summary>
    [Collection("App")]
    public class LoggingTests
    {
        [Fact]
        public void AppInsights_ShippedConfigWithoutKey_EventPropertiesAddedThenRemoved()
        {
            StartupTests.LoadSettingsAndRetailer();
            Utility.DirectoryUtil.CreateThumbnailsFolder();
            UserSettingsAccessor.Instance.Load();
            try
            {
                // Main と同じく埋め込みの設定で初期化する
                ApplicationInsightsHelper.Initialize(RetailerInfoDataAccessor.Instance.AppInsightsConfig);
            }
            catch (NotImplementedException)
            {
                // Mono には WMI が無い：クライアントはでき、端末情報だけ読めない
            }
            // Reflection reaches the private static _telemetryClient field, so renaming that field
            // in the helper breaks this test.
            var client = (TelemetryClient)typeof(ApplicationInsightsHelper).GetField("_telemetryClient", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var properties = client.Context.GlobalProperties;

            // LogHelper.FirstSplashEventLog_Update の手順：そのイベントだけの項目を足し、送り、外す
            ApplicationInsightsHelper.AddProperties(DictionaryConverter.CreateDictionary(LogDataCreater.CreateUpdateLogData()));
            Assert.Equal(RetailerInfoDataAccessor.Instance.Data.Country, properties["Country"]);
            ApplicationInsightsHelper.TrackEvent("first_splash : update");
            ApplicationInsightsHelper.RemoveProperties();
            // After RemoveProperties only the ApplicationVersion key may remain; Assert.All also
            // passes on an empty set.
            Assert.All(properties.Keys, key => Assert.Equal("ApplicationVersion", key));

            // キーが無いので送られず、送信も終了時の書き出しも例外にならない
            ApplicationInsightsHelper.TrackTraceError("first_splash : error");
            ApplicationInsightsHelper.FlushData();
        }
    }
}
