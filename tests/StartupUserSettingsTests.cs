/*
 * Follows the later startup steps: user settings, the temporary save file and the temporarily
 * saved album, each through its singleton accessor. The constructor loads settings and retailer
 * data and makes the albums folder. It then calls Dispose, which deletes the settings, temp save
 * and temp album files with their .bak copies. Each test therefore starts without those files and
 * leaves none behind. In these tests Load returns true only when local save data is restored from
 * the temp save file.
 */
using System.IO;
using YAHomeWindows.Accessor;
using Xunit;

namespace YAHomeWindows.Tests
{
    /// <summary>
    /// 起動処理の後半（ユーザー設定・一時保存フィルムアルバム）を同じ順に進める
    /// </summary>
    [Collection("App")]
    public class StartupUserSettingsTests : System.IDisposable
    {
        /// <summary>
        /// The singleton carries over between tests, so each test calls Load before relying on its
        /// settings.
        /// </summary>
        private readonly UserSettingsAccessor mUser = UserSettingsAccessor.Instance;

        public StartupUserSettingsTests()
        {
            StartupTests.LoadSettingsAndRetailer();
            Utility.DirectoryUtil.CreateAlbumsFolder();
            Dispose();
        }

        public void Dispose()
        {
            foreach (var path in new[] { mUser.GetSettingsFilePath(), mUser.GetTempSaveDataFilePath(), TempAlbumInfoAccessor.Instance.GetFilePath() })
            {
                File.Delete(path);
                File.Delete(path + ".bak");
            }
        }

        [Fact]
        public void UserSettings_SaveLoadRoundTrip_AndTempAlbum()
        {
            // With no settings file, Load gives false and writes a new file, as the next line
            // checks.
            Assert.False(mUser.Load());
            Assert.True(File.Exists(mUser.GetSettingsFilePath()));

            mUser.Settings.ApplicationId = "app-1";
            mUser.Settings.UserInfo.Login = new Model.LoginInfo { Token = "token" };
            // UpdateCoverSelectPageData saves to disk; the reload shows it also keeps the
            // ApplicationId and login token set just above.
            mUser.UpdateCoverSelectPageData("cat-1", "cover-1");
            Assert.False(mUser.Load());
            Assert.Equal("app-1", mUser.Settings.ApplicationId);
            Assert.True(mUser.Settings.UserInfo.IsLogin);
            Assert.True(mUser.Settings.CoverSelectPage.IsSkipped);
            Assert.Equal("cover-1", mUser.Settings.CoverSelectPage.DesignId);

            // DoLogout also saves, so the reload no longer shows a login.
            mUser.DoLogout();
            Assert.False(mUser.Load());
            Assert.False(mUser.Settings.UserInfo.IsLogin);

            // 一時保存フィルムアルバム
            var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            album.AlbumId = "album-1";
            TempAlbumInfoAccessor.Instance.Save();
            TempAlbumInfoAccessor.Instance.Load();
            // Load replaces CurrentEditAlbum with a new object, so a reference taken earlier no
            // longer reflects the accessor; callers must fetch it again.
            Assert.NotSame(album, TempAlbumInfoAccessor.Instance.CurrentEditAlbum);
            Assert.Equal("album-1", TempAlbumInfoAccessor.Instance.CurrentEditAlbum.AlbumId);
        }

        [Fact]
        public void LocalSaveData_IsRestoredFromTempSaveFile_UntilDeleted()
        {
            mUser.Load();
            mUser.Settings.AlbumId = "album-2";
            mUser.Settings.LocalSaveData = "{\"AlbumId\":\"album-2\"}";
            mUser.SaveTempSaveData();
            // 設定ファイルにも残るが、一時保存ファイルが無ければ使わない
            mUser.Save();
            // Both files now hold the data, so Load restores it and returns true.
            Assert.True(mUser.Load());
            Assert.True(mUser.Settings.HasLocalSaveData);

            mUser.Settings.DeleteLocalSaveData();
            mUser.SaveTempSaveData();
            // With no local data, SaveTempSaveData removes the temp save file instead of writing
            // an empty one.
            Assert.False(File.Exists(mUser.GetTempSaveDataFilePath()));
            mUser.Settings.AlbumId = "album-2";
            mUser.Settings.LocalSaveData = "{}";
            mUser.Save();
            Assert.False(mUser.Load());
            Assert.False(mUser.Settings.HasLocalSaveData);

            mUser.Settings.AlbumId = "album-3";
            mUser.Settings.LocalSaveData = "{}";
            mUser.SaveTempSaveData();
            // Delete undoes the temp save written just above: the in-memory data is cleared, and
            // the next Load restores nothing.
            mUser.Delete();
            Assert.False(mUser.Settings.HasLocalSaveData);
            Assert.False(mUser.Load());
        }

        [Fact]
        public void Leaving_WithoutAutoLogin_LogsOut_KeepsRenderingChoice()
        {
            mUser.Load();
            mUser.Settings.UserInfo.UseAutoLogin = false;
            mUser.Settings.UserInfo.Login = new Model.LoginInfo { Token = "token" };
            // 描画設定ダイアログの適用ボタン
            mUser.Settings.AppSetting.IsSoftWareRendering = true;
            mUser.Save();

            // MainWindow.FinalizeWindow（自動ログインせず、ローカル保存データも無い場合）
            Helper.LoginHelper.DoLogout();
            // The helper's logout reaches the saved settings file, as the reload below shows.
            mUser.SaveTempSaveData();
            Assert.False(Helper.LoginHelper.IsLogin);

            // 次の起動
            Assert.False(mUser.Load());
            Assert.False(mUser.Settings.UserInfo.IsLogin);
            Assert.False(mUser.Settings.UserInfo.UseAutoLogin.Value);
            // The rendering choice saved before the logout survives it.
            Assert.True(mUser.Settings.AppSetting.IsSoftWareRendering);
        }
    }
}
