/*
 * Keeps one shared in-progress album, CurrentEditAlbum, in memory and mirrors it to an XML file in
 * the work folder, so editing can be saved and restored through Save, Load and Delete. When
 * editing is finished, SaveAlbum writes the same data into a per-album folder created from the
 * album's id. The frame-count helpers combine the current album's product with the theme and
 * service lists from InitialInfoDataAccessor, and return 0 instead of failing when any piece is
 * missing.
 */
using System;
using System.IO;
using YAHomeWindows.Utility;
using YAHomeWindows.Model;

namespace YAHomeWindows.Accessor
{
    //作成中アルバム情報にアクセスするクラス
    public class TempAlbumInfoAccessor
    {
        // static
        public const string ALBUM_INFO_FILE_NAME = @"TempAlbumInfo.xml";
        /// <summary>
        /// Created once when the class is first used; with the private constructor, every caller
        /// shares this instance and its state.
        /// </summary>
        private static readonly TempAlbumInfoAccessor mInstance = new TempAlbumInfoAccessor();

        //インスタンスプロパティ
        public AlbumInfo CurrentEditAlbum { get; private set; }

        //サムネイル作成済か
        public bool IsThumbnailCreated { get; set; }

        //コンストラクタ
        private TempAlbumInfoAccessor()
        {
            //初期化
            CurrentEditAlbum = new AlbumInfo();
        }

        //参照用プロパティ
        public static TempAlbumInfoAccessor Instance
        {
            get
            {
                return mInstance;
            }
        }

        //ファイルの削除
        public void Delete()
        {
            // Failures in the existence check, the deletion or the logging are swallowed; if
            // deletion fails, the in-memory album is kept.
            try
            {
                //指定パスのファイルが存在しているならば削除
                string path = GetFilePath();
                // When no file exists, CurrentEditAlbum is left as it is.
                if (File.Exists(path))
                {
                    File.Delete(path);
                    YALog.AppLog.Instance.Trace(path + " を削除しました");
                    //Deleteを行った時にはメモリ上のCurrentEditAlbumもクリアする
                    CurrentEditAlbum = new AlbumInfo();
                }
            }
            catch
            {
            }
        }

        //  保存（作成中）
        public void Save()
        {

            //作成中の保存
            XmlUtil.Save(GetFilePath(), CurrentEditAlbum);
        }

        //  保存（完了時）
        public void SaveAlbum()
        {
            //作成完了の保存
            string albumFolderPath = DirectoryUtil.CreateAlbumFolder( CurrentEditAlbum.AlbumId );
            // The album XML goes inside the folder just created; the temp file in the work folder
            // is not touched.
            string userAlbumInfoXmlFilePath = PathUtil.GetAlbumFilePath(albumFolderPath);
            SaveAlbum( userAlbumInfoXmlFilePath, CurrentEditAlbum );
        }

        public void UpdateAlbum( AlbumInfo albumInfo )
        {
            //作成中XMLファイルの完全パスを取得
            string filePath = GetFilePath();
            // Memory is updated before writing, so if the save throws, CurrentEditAlbum already
            // holds the new album.
            CurrentEditAlbum = albumInfo;
            XmlUtil.Save( filePath, albumInfo );
        }

        //  保存
        public void SaveAlbum( string xmlFilePath, AlbumInfo albumInfo )
        {
            XmlUtil.Save( xmlFilePath, albumInfo );
        }

        //  読込
        public void Load()
        {
            //指定パスのファイルが存在するかを確認
            string filePath = GetFilePath();

            //該当ファイルがない場合はTempAlbumInfoのインスタンスは作成されない
            if ( File.Exists( filePath ) )
            {
                //Xmlファイルをクラスへ変換
                AlbumInfo result = XmlUtil.Load<AlbumInfo>(filePath);
                // A missing file leaves the current album unchanged, while a file that loads as
                // null throws instead of replacing it.
                YALog.AppLog.Instance.Trace(filePath + " を読み込みました");

                //読み込めた場合、参照用プロパティ値更新
                CurrentEditAlbum = result ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");
            }
        }

        //コマ数の取得
        public int GetRequiredFrameNum()
        {
            int result = 0;
            // A null Product raises an exception that is caught, so callers get 0 rather than an
            // error.
            try
            {
                //  作成中アルバム情報が存在しない（作成中アルバム情報にアクセスがない画面）
                if ( CurrentEditAlbum != null )
                {
                    //最小コマ数
                    result = CurrentEditAlbum.Product.MinFrame;
                }
            }
            catch
            {
            }
            return result;
        }

        //コマ数の取得
        public int GetMaxFrameNum()
        {
            int result = 0;

            try
            {
                //  作成中アルバム情報が存在しない（作成中アルバム情報にアクセスがない画面）
                if ( CurrentEditAlbum != null )
                {
                    // アイテムページに設定可能なコマ数 * プロダクトが含むアイテムページ数 / 2(片面)
                    int pageNum = CurrentEditAlbum.Product.PageNumber;
                    // Each Find returns null when no theme or service matches, which throws and is
                    // caught, giving 0. Two pages are subtracted and the rest halved; with
                    // MaxFrameCountInPage 4 and PageNumber 22, 4 * 20 / 2 = 40, and integer
                    // division drops any remainder.
                    result = InitialInfoDataAccessor.Instance.InitialInfo.ServiceList.Find( si => si.ThemeId == CurrentEditAlbum.ThemeId ).ServiceInfo.Find( s => s.ServiceId == CurrentEditAlbum.Product.ServiceId ).MaxFrameCountInPage * ( pageNum - 2 ) / 2;
                }
            }
            catch
            {
            }
            return result;
        }

        //コマ写真の臨界数の取得
        public int GetBorderFrameNum()
        {
            int result = 0;

            try
            {
                //  作成中アルバム情報が存在しない（作成中アルバム情報にアクセスがない画面）
                if ( CurrentEditAlbum != null )
                {
                    int pageNum = CurrentEditAlbum.Product.PageNumber;
                    string themeId = CurrentEditAlbum.ThemeId;
                    ThemeItem themeItem = InitialInfoDataAccessor.Instance.InitialInfo.ThemeList.Find( theme => theme.Id == themeId );
                    // Same lookup and formula as GetMaxFrameNum but with
                    // ThresholdCloseFrameCountInPage; with 3 and PageNumber 22 it gives 3 * 20 / 2
                    // = 30.
                    result = InitialInfoDataAccessor.Instance.InitialInfo.ServiceList.Find(si => si.ThemeId == themeId).ServiceInfo.Find(s => s.ServiceId == CurrentEditAlbum.Product.ServiceId).ThresholdCloseFrameCountInPage * (pageNum - 2) / 2;
                }
            }
            catch
            {
            }
            return result;
        }

        //ファイル名の完全修飾取得
        public string GetFilePath()
        {
            // Rebuilt on each call from the work folder path, so Save, Load, Delete and
            // UpdateAlbum all target the same file.
            return Path.Combine( PathUtil.GetWorkFolderPath(), ALBUM_INFO_FILE_NAME );
        }

        //Album再編集した場合に、OriginalPhotoIdListをnullへ替えて、配置写真の削除を防ぐ。
        public void DeleteOriginalPhotoIdList()
        {
            // Only the in-memory album changes; the cleared list reaches the work file on the next
            // Save.
            CurrentEditAlbum.OriginalPhotoIdList = null;
        }
    }
}
