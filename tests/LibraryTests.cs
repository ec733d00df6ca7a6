/*
 * Exercises the logging and registry helper libraries the way the application calls them: a daily
 * log file with a level threshold, written to a fresh temporary folder, and a write, read, list
 * and delete cycle under a fresh key in the current user's registry hive. The class is in the
 * "App" xUnit collection, so it does not run in parallel with the other test classes in that
 * collection that configure the same AppLog singleton.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ConfigAccessor;
using Xunit;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// YALog と ConfigAccessor をアプリと同じ呼び方で確かめる
    /// </summary>
    [Collection("App")]
    public class LibraryTests
    {
        [Fact]
        public void AppLog_WritesDailyFile_AndHonoursLevel()
        {
            // A new GUID-named folder for each run keeps the file list empty until this test logs,
            // so the counts below hold.
            var folder = Path.Combine(Path.GetTempPath(), "yalog_" + Guid.NewGuid().ToString("N"));
            var log = YALog.AppLog.Instance;
            log.SetLogSettings(new YALog.LogSettings { LogLevel = "Warning", LogPath = folder, LogFilePrefix = "YA_" });
            Assert.True(Directory.Exists(folder));

            log.Info("info is switched off");
            // With the level at Warning, the Info call writes nothing, so no log file exists yet.
            Assert.Empty(log.GetLogFilePathList());

            log.Error("エラー発生");
            var files = log.GetLogFilePathList();
            Assert.Single(files);
            // The expected name is the prefix, the current date as eight yyyyMMdd digits, and
            // .txt.
            Assert.Equal("YA_" + DateTime.Now.ToString("yyyyMMdd") + ".txt", Path.GetFileName(files[0]));

            log.SetLogSettings(new YALog.LogSettings { LogLevel = "Trace", LogPath = folder, LogFilePrefix = "YA_" });
            log.Info("情報");
            // The file is read as Shift JIS, so the Japanese message is found only if the logger
            // writes in that encoding.
            var text = File.ReadAllText(files[0], System.Text.Encoding.GetEncoding("shift_jis"));
            Assert.Contains("[Error]", text);
            Assert.Contains("エラー発生", text);
            Assert.Contains("[Info]", text);
            // The earlier Info call was dropped, not buffered: lowering the threshold to Trace
            // afterwards does not bring it back.
            Assert.DoesNotContain("info is switched off", text);
        }

        [Fact]
        public void RegistryUtil_WriteReadListDelete()
        {
            var path = @"Software\YAHomeWindowsTests\" + Guid.NewGuid().ToString("N");
            Assert.True(RegistryUtil.WriteData(RegHKEY.CURRENT_USER, path, "Name", RegistryValueKind.String, "値"));
            Assert.True(RegistryUtil.WriteData(RegHKEY.CURRENT_USER, path + @"\sub", "Count", RegistryValueKind.DWord, 5));

            object value = null;
            Assert.True(RegistryUtil.ReadData(RegHKEY.CURRENT_USER, path, "Name", ref value));
            Assert.Equal("値", value);
            // A missing value gives false and sets the ref argument back to null, as the next
            // assertion checks.
            Assert.False(RegistryUtil.ReadData(RegHKEY.CURRENT_USER, path, "Missing", ref value));
            Assert.Null(value);

            Assert.Equal(new[] { "sub" }, RegistryUtil.ReadSubKeyNames(RegHKEY.CURRENT_USER, path));
            Assert.Equal(new[] { "sub" }, RegistryUtil.ReadSubKey(RegHKEY.CURRENT_USER, path));
            Assert.Contains("Name", RegistryUtil.ReadValueNames(RegHKEY.CURRENT_USER, path));

            Assert.True(RegistryUtil.DeleteValue(RegHKEY.CURRENT_USER, path, "Name"));
            // Deleting the same value a second time gives false.
            Assert.False(RegistryUtil.DeleteValue(RegHKEY.CURRENT_USER, path, "Name"));
            Assert.True(RegistryUtil.DeleteKey(RegHKEY.CURRENT_USER, path, "sub"));
            Assert.Empty(RegistryUtil.ReadSubKeyNames(RegHKEY.CURRENT_USER, path));
            // A key that does not exist gives null from ReadSubKeyNames, not an empty array.
            Assert.Null(RegistryUtil.ReadSubKeyNames(RegHKEY.CURRENT_USER, path + @"\Nothing"));
        }
    }
}
