/*
 * Reads, copies and finds album info XML files, each kept in its own album folder, through one
 * shared instance. LoadAlbum turns an album ID into a folder path and then into a file path, and
 * deserializes that file. CopyAlbum loads through LoadAlbum, changes the two IDs in memory only,
 * and writes the result into a newly created folder. GetAlbumInfoFilePathList finds every file
 * with the fixed info file name under the album directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Accessor
{
    /// <summary>
    /// 作成済みアルバム情報（Albums\{アルバムID}\AlbumInfo.xml）へのデータアクセスクラス
    /// </summary>
    public class AlbumDataAccessor
    {
        /// <summary>シングルトンインスタンス</summary>
        private static AlbumDataAccessor mInstance = new AlbumDataAccessor();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private AlbumDataAccessor()
        {
        }

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static AlbumDataAccessor Instance
        {
            get { return mInstance; }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// アルバム情報の読込
        /// </summary>
        /// <param name="albumId">アルバムID</param>
        /// <returns>アルバム情報（無い・読めない場合はnull）</returns>
        public AlbumInfo LoadAlbum(string albumId)
        {
            // The path is built in two steps: album ID to folder, then folder to the info file
            // inside it.
            string filePath = PathUtil.GetAlbumFilePath(PathUtil.GetAlbumFolderPath(albumId));
            // A missing file is logged at trace level and reported as null rather than as an
            // exception, so callers must check for null.
            if (!File.Exists(filePath))
            {
                YALog.AppLog.Instance.Trace(filePath + " がありません");
                return null;
            }
            // The deserialized object is returned as it comes, with no further check made here.
            return XmlUtil.Load<AlbumInfo>(filePath);
        }

        /// <summary>
        /// アルバム情報のコピー（新しいアルバムIDのフォルダへ、アルバムIDと保存IDを替えて保存）
        /// </summary>
        /// <param name="albumId">コピー元アルバムID</param>
        /// <param name="newAlbumId">コピー先アルバムID</param>
        /// <param name="saveId">コピー先の保存ID</param>
        /// <returns>処理結果</returns>
        public bool CopyAlbum(string albumId, string newAlbumId, string saveId)
        {
            // The source is read through LoadAlbum, so a missing source ends the copy with false
            // before any target folder is created.
            AlbumInfo albumInfo = LoadAlbum(albumId);
            if (albumInfo == null)
            {
                return false;
            }
            // Only the loaded object changes; the source file keeps its IDs, because nothing is
            // written back to its path.
            albumInfo.AlbumId = newAlbumId;
            albumInfo.SaveId = saveId;
            try
            {
                // The target folder is created first and its path feeds the file path builder.
                // Exceptions from creating or saving are logged with the new ID and become false,
                // while a false from Save itself is passed straight through.
                return XmlUtil.Save(PathUtil.GetAlbumFilePath(DirectoryUtil.CreateAlbumFolder(newAlbumId)), albumInfo);
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "newAlbumId:" + newAlbumId);
                return false;
            }
        }

        /// <summary>
        /// 全アルバム情報ファイルのパス一覧
        /// </summary>
        /// <returns>ファイルパス一覧</returns>
        public List<string> GetAlbumInfoFilePathList()
        {
            // With no album directory an empty list is returned, so GetFiles is never called on a
            // missing folder.
            string albumDirectory = PathUtil.GetAlbumDirectory();
            if (!Directory.Exists(albumDirectory))
            {
                return new List<string>();
            }
            // The search goes through every subfolder depth and matches only the fixed file name,
            // so there is one path per folder holding the file, in no guaranteed order.
            return Directory.GetFiles(albumDirectory, PathUtil.ALBUM_INFO_FILE_NAME, SearchOption.AllDirectories).ToList();
        }

        #endregion メソッド
    }
}
