using System;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Helper
{
  // アルバムを作成するヘルパークラス
  public class AlbumCreater
  {
    // アルバムを作成する
    public static AlbumInfo CreateNewAlbum(string applicationId, string albumId)
    {
      AlbumInfo albumInfo = null;
      // Any failure is logged and swallowed, so callers get null whenever the album could not be
      // created and saved.
      try
      {
        AppLog.Instance.Start();  // ログ出力（メソッドの開始）

        // 現在編集中の情報を作成する
        albumInfo = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
        // The ids are set on the object that CurrentEditAlbum returns before anything is saved.
        albumInfo.ApplicationId = applicationId;
        albumInfo.AlbumId = albumId;

        // アルバムのフォルダを作成
        var filePath = PathUtil.GetAlbumFilePath(DirectoryUtil.CreateAlbumFolder(albumInfo.AlbumId));
        // The folder must exist before saving, because the save path is derived from the folder
        // DirectoryUtil creates.
        TempAlbumInfoAccessor.Instance.SaveAlbum(filePath, albumInfo);
      }
      catch (Exception ex)
      {
        AppLog.Instance.Error(ex);
        albumInfo = null;
      }
      finally
      {
        // Logged in finally so that End pairs with Start even when an error occurs.
        AppLog.Instance.End();
      }
      return albumInfo;
    }
  }
}
