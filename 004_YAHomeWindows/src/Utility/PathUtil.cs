/*
 * Builds the application's folder and file paths as strings and creates nothing on disk. Almost
 * everything is rooted at GetWorkFolderPath, which is the per-user roaming application data folder
 * plus the dealer name, APP_NAME and APP_VER. GetPublicWorkFolderPath instead roots beside the
 * common documents folder. Retailer-specific folders and album folders nest under the work folder.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace YAHomeWindows.Utility
{
    public class PathUtil
    {
        public const string APP_NAME = "YearAlbum";
        /// <summary>
        /// Part of every root path, so changing it moves where all data is looked for.
        /// </summary>
        public const string APP_VER = "V5";
        public const string ALBUM_FOLDER_NAME = "Albums";
        public const string THUMBNAILS_FOLDER_NAME = "Thumbnails";
        public const string COVER_FOLDER_NAME = "Cover";
        public const string ICON_FOLDER_NAME = "Icon";
        public const string BANNER_FOLDER_NAME = "Banner";
        public const string SAMPLE_FOLDER_NAME = "Sample";
        public const string ALBUM_INFO_FILE_NAME = "AlbumInfo.xml";

        //
        // 作業用パス
        //
        public static string GetWorkFolderPath()
        {
            // The dealer name is read from RetailerInfoDataAccessor on every call, so that data
            // must be loaded before any path method is used. For example, Roaming plus "Shop"
            // gives Roaming\Shop\YearAlbum\V5.
            string dealerName = YAHomeWindows.Accessor.RetailerInfoDataAccessor.Instance.Data.Name;
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), dealerName, APP_NAME, APP_VER);
        }

        //
        // 公共共有作業用パス
        //
        public static string GetPublicWorkFolderPath()
        {
            string dealerName = YAHomeWindows.Accessor.RetailerInfoDataAccessor.Instance.Data.Name;
            // Path.Combine keeps ".." literally. Common documents C:\Users\Public\Documents gives
            // C:\Users\Public\Documents\..\Shop\YearAlbum\V5, which resolves to
            // C:\Users\Public\Shop\YearAlbum\V5.
            return Path.Combine(new string[] { System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments), "..", dealerName, APP_NAME, APP_VER });
        }

        //
        // サムネイル用パス
        //
        public static string GetThumbnailsFolderPath()
        {
            return Path.Combine(new string[] { GetWorkFolderPath(), THUMBNAILS_FOLDER_NAME });
        }

        //
        // カバー関連のパスを取得
        //
        public static string GetCoverFolderPathRoot(string retailerId)
        {
            // Cover, Icon, Banner and Sample are sibling folders under work\retailerId.
            return Path.Combine(new string[] { GetWorkFolderPath(), retailerId, COVER_FOLDER_NAME });
        }

        public static string GetCoverFolderPath(string retailerId, string categoryId)
        {
            // One subfolder per category under the retailer's Cover folder.
            return Path.Combine(new string[] { GetCoverFolderPathRoot(retailerId), categoryId });
        }

        //
        // アイコン用パス
        //
        public static string GetIconFolderPath(string retailerId)
        {
            return Path.Combine(new string[] { GetWorkFolderPath(), retailerId, ICON_FOLDER_NAME });
        }

        //
        // バナー用パス
        //
        public static string GetBannerFolderPath(string retailerId)
        {
            return Path.Combine(new string[] { GetWorkFolderPath(), retailerId, BANNER_FOLDER_NAME });
        }

        //
        // サンプル用パス
        //
        public static string GetSampleFolderPath(string retailerId)
        {
            return Path.Combine(new string[] { GetWorkFolderPath(), retailerId, SAMPLE_FOLDER_NAME });
        }

        //
        // アルバム用のパス
        //
        public static string GetAlbumFolderPath(string albumId)
        {
            // Each album gets work\Albums\albumId. GetAlbumDirectory returns the Albums parent.
            return Path.Combine(new string[] { GetWorkFolderPath(), ALBUM_FOLDER_NAME, albumId });
        }

        //
        // アルバムの一時保存フォルダのパス
        //
        public static string GetAlbumDirectory()
        {
            return Path.Combine(new string[] { GetWorkFolderPath(), ALBUM_FOLDER_NAME });
        }

        //
        // ログ用のパス 
        //
        public static string GetLogFolderPath(string logPath)
        {
            // logPath is taken as relative. If it is rooted, Path.Combine returns logPath alone
            // and ignores the work folder.
            return Path.Combine(new string[] { GetWorkFolderPath(), logPath });
        }

        //
        // アルバム情報(AlbumInfo)パス
        //
        public static string GetAlbumFilePath(string albumFolderPath)
        {
            // Joined with a folder from GetAlbumFolderPath, this gives
            // work\Albums\albumId\AlbumInfo.xml.
            return Path.Combine(albumFolderPath, ALBUM_INFO_FILE_NAME);
        }
    }
}
