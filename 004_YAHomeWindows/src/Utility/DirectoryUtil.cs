/*
 * Keeps the work folder's Albums and Thumbnails subfolders in place, lists image files under
 * chosen folders, and decides which paths the app may use. GetImageFiles collects files by
 * extension and sends each JPEG through ExcludingNotPrintableJpeg and CheckPrintableJpeg.
 * CheckPrintableJpeg uses checkSOI to read the start marker, calls ifStartOfFrame0 repeatedly to
 * walk the segments to the frame header, and then reads the component count. Every verdict is
 * stored in the static PrintableCheckResult dictionary, which all calls share and nothing clears.
 * CheckDirectoryAccess rejects folders by their attributes and by their top-level folder, which
 * GetFirstDir finds, using NotAvailableDirList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// ディレクトリユーティリティ
    /// </summary>
    public class DirectoryUtil
    {
        /// <summary>ワイルドカード</summary>
        private const string WILD_CARD = "*";

        /// <summary>
        /// CheckDirectoryAccess rejects a folder when the lowercased path of its folder directly
        /// under the drive appears as a substring of one of these paths.
        /// </summary>
        public static readonly string[] NotAvailableDirList = new string[]
        {
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
        };

        /// <summary>
        /// アルバムフォルダを作成する。
        /// </summary>
        /// <param name="albumId">アルバムID</param>
        /// <returns>対象のフォルダパス</returns>
        public static string CreateAlbumFolder(string albumId)
        {
            // The result is <work folder>\Albums\<albumId>. CreateAlbumsFolder makes sure the
            // Albums parent exists first, and an album folder that already exists is reused as it
            // is.
            var folderPath = Path.Combine(DirectoryUtil.CreateAlbumsFolder(), albumId);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// AlbumsフォルダPathを返す
        /// </summary>
        public static string CreateAlbumsFolder()
        {
            // The folder is created on first use, so repeated calls return the same path at no
            // extra cost.
            var folderPath = Path.Combine(PathUtil.GetWorkFolderPath(), "Albums");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// 縮小画像フォルダパスを返す
        /// </summary>
        public static string CreateThumbnailsFolder()
        {
            var folderPath = Path.Combine(PathUtil.GetWorkFolderPath(), "Thumbnails");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// 画像ファイル一覧取得
        /// </summary>
        /// <param name="searchOption">検索オプション</param>
        /// <param name="folderPath">フォルダパス</param>
        /// <returns>ファイル一覧</returns>
        public static string[] GetImageFiles(string folderPath,
                SearchOption searchOption = SearchOption.AllDirectories)
        {
            // Starting with an empty array means every failure below returns an empty list and
            // never null.
            string[] imageFiles = new string[] { };
            try
            {
                
                // ExcludingNotPrintableJpeg builds its list eagerly, so the JPEG folders are
                // walked and their headers read while this array is built, inside the try.
                // Distinct drops a path that more than one pattern returns, such as a .tiff file,
                // which Directory.EnumerateFiles also matches with the three-letter pattern
                // "*.tif".
                imageFiles = new IEnumerable<string>[]
                {
                    DirectoryUtil.ExcludingNotPrintableJpeg(Directory.EnumerateFiles(folderPath, "*.jpg", searchOption)),
                    DirectoryUtil.ExcludingNotPrintableJpeg(Directory.EnumerateFiles(folderPath, "*.jpeg", searchOption)),
                    DirectoryUtil.ExcludingNotPrintableJpeg(Directory.EnumerateFiles(folderPath, "*.jpe", searchOption)),
                    Directory.EnumerateFiles(folderPath, "*.tif", searchOption),
                    Directory.EnumerateFiles(folderPath, "*.tiff", searchOption),
                    Directory.EnumerateFiles(folderPath, "*.bmp", searchOption),
                }
                .SelectMany(m => m).Distinct().ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                // Any failure throws away everything found so far, so the caller gets the empty
                // array, not a partial list.
                YALog.AppLog.Instance.Error("●アクセスできませんでした folderPath:" + folderPath);
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            return imageFiles;
        }

        /// <summary>
        /// ファイルアクセスチェック
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>チェック結果</returns>
        public static bool CheckFileAccess(string filePath)
        {
            // DirectoryInfo is used here only to read the attributes of the path, which works for
            // a file path too. A path that is a system item, a hidden item or a folder fails the
            // check.
            var info1 = new DirectoryInfo(filePath);
            if (((info1.Attributes & FileAttributes.System) != 0) ||
                ((info1.Attributes & FileAttributes.Hidden) != 0) ||
                ((info1.Attributes & FileAttributes.Directory) != 0))
            {
                YALog.AppLog.Instance.Error(string.Format("Attributes:{0}", info1.Attributes));
                return false;
            }
            return true;
        }

        /// <summary>
        /// プリント可能なJpegか？
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>プリント可能Jpegならtrue</returns>
        public static bool IsPrintableJpeg(string filePath)
        {
            // The extension is compared case-insensitively, so "A.JPG" is parsed. Any other
            // extension, including none, passes without the file being opened.
            var extension = System.IO.Path.GetExtension(filePath);
            var jpegExtensions = new List<string>() { ".jpg", ".jpeg", ".jpe" };

            if (jpegExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase))
            {
                return DirectoryUtil.CheckPrintableJpeg(filePath);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// フォルダパスの重複チェック
        /// </summary>
        /// <param name="searchOption">ファイル検索条件</param>
        /// <param name="selectedFolderPathList">フォルダPath</param>
        /// <returns>フォルダパスの重複をチェック</returns>
        public static List<string> FilteringFolderPath(SearchOption searchOption, List<string> selectedFolderPathList)
        {
            var filteringFolderPathList = new List<string>();
            // A null list comes back as null, and with TopDirectoryOnly the same list instance
            // comes back unchanged.
            if (selectedFolderPathList == null)
            {
                return selectedFolderPathList;
            }
            if (searchOption == SearchOption.AllDirectories)
            {
                // After sorting, a parent such as "C:\a" comes before "C:\a\b". The child is then
                // dropped because a recursive search of the parent already covers it. Appending
                // "\\" keeps "C:\ab" from counting as a child of "C:\a". Two identical paths are
                // both kept, because neither starts with the other plus a separator.
                foreach (var folderPath in selectedFolderPathList.OrderBy(m => m).ToList())
                {
                    if (filteringFolderPathList.Any(s => (folderPath.StartsWith(s + "\\") || s.StartsWith(folderPath + "\\"))))
                    {
                        //2つのパスの前方部分が一致したため、フィルタリング。
                    }
                    else
                    {
                        //フィルタリングパスリストに追加。
                        filteringFolderPathList.Add(folderPath);
                    }
                }
                selectedFolderPathList = filteringFolderPathList;
            }
            return selectedFolderPathList;
        }

        /// <summary>
        /// プリント不可能なJpegを除外する
        /// </summary>
        /// <param name="filePaths">ファイルパス一覧</param>
        /// <returns>プリント可能なファイルパス一覧</returns>
        private static IEnumerable<string> ExcludingNotPrintableJpeg(IEnumerable<string> filePaths)
        {
            // The input is enumerated fully here, and each JPEG is checked once. Cached paths are
            // not read again.
            var printableFilePaths = new List<string>();
            foreach (var filePath in filePaths)
            {
                if (DirectoryUtil.CheckPrintableJpeg(filePath))
                {
                    printableFilePaths.Add(filePath);
                }
            }
            return printableFilePaths;
        }

        /// <summary>プリント可能かのチェック結果</summary>
        private static Dictionary<string, bool> PrintableCheckResult = new Dictionary<string, bool>();

        /// <summary>
        /// プリント可能なJpegかを判定
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <returns>判定結果:プリント可能ならtrue</returns>
        private static bool CheckPrintableJpeg(string filePath)
        {
            try
            {
                /*
                 * 判定結果(高速化):
                 * 一度でもチェックしていた時は判定をしない。
                 * 判定が重いにも関わらず、重くなる判定を繰り返さないようにする。
                 */
                bool value;
                // The cache is keyed by the exact path string. A file replaced under the same path
                // keeps its first verdict for the life of the process, and the same file spelled
                // with different casing is checked again.
                if (PrintableCheckResult.TryGetValue(value: out value, key: filePath))
                {
                    return value;
                }

                // FileShare.ReadWrite lets the file open even while another process has it open
                // for writing.
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    BinaryReader binaryReader;
                   
                    //先頭をSeek
                    try
                    {
                        // A failure to seek or to create the reader is recorded as not printable.
                        // The finally block leaves the stream at byte 0, so the reader starts at
                        // the SOI bytes.
                        fs.Seek(0, SeekOrigin.Begin);
                        //fsをバイナリに変換。
                        binaryReader = new BinaryReader(fs);
                    }
                    catch
                    {
                        //処理が中断ならプリント不可能と判断。
                        PrintableCheckResult[filePath] = false;
                        return false;
                    }
                    finally
                    {
                        //最終的にファイルの先頭に戻す
                        fs.Seek(0, SeekOrigin.Begin);
                    }

                    //開始マーカーがない場合はプリントNG。
                    if (!checkSOI(binaryReader))
                    {
                        //開始マーカーがなければプリント不可能と判断。
                        PrintableCheckResult[filePath] = false;
                        return false;
                    }

                    /*
                     * SOFマーカー(Baseline/Progressive)まで読み進める。
                     */
                    var bProgressive = false;
                    // Each call reads a 4-byte marker plus length and either stops on SOF0 or SOF2
                    // or skips the rest of that segment. Every pass moves ahead at least 2 bytes,
                    // so the loop ends either on a frame marker or when a read past the end
                    // throws, which the outer catch records as false.
                    do
                    {
                        if (ifStartOfFrame0(binaryReader, ref bProgressive)) break;
                    } while (!bProgressive);

                    //精度・高さ・幅を読み飛ばし、成分数を取得。
                    binaryReader.ReadByte();
                    binaryReader.ReadBytes(2);
                    binaryReader.ReadBytes(2);
                    var b = binaryReader.ReadByte();
                    binaryReader.Close();
                    // 1 (gray) and 3 (colour) components pass. Only a 4-component frame is
                    // rejected.
                    if (b == 4)
                    {
                        //成分数が4(CMYK)の場合はプリント不可能と判断。
                        PrintableCheckResult[filePath] = false;
                        return false;
                    }

                    PrintableCheckResult[filePath] = true;
                    return true;
                }
            }
            catch
            {
                // Any exception counts as not printable, for example a missing, locked or
                // truncated file. That false stays cached even if the cause was temporary.
                PrintableCheckResult[filePath] = false;
                return false;
            }
        }

        /// <summary>
        /// SOFマーカー(Baseline DCT / Progressive DCT)かどうかを判定。
        /// </summary>
        /// <param name="binaryReader">バイナリリーダー</param>
        /// <param name="bProgressive">Progressive DCTならtrue</param>
        /// <returns>SOFマーカーならtrue</returns>
        private static bool ifStartOfFrame0(BinaryReader binaryReader,
            ref bool bProgressive)
        {
            //バイナリリーダから2バイト格納
            var b1 = binaryReader.ReadByte();
            // The first two bytes are taken as a marker, such as FF C0. This assumes the stream
            // sits on a segment boundary.
            var b2 = binaryReader.ReadByte();
            //次のデータが格納されているオフセットとして加算するため、2バイトを読み込み int に入れる
            var b3 = binaryReader.ReadByte();
            var b4 = binaryReader.ReadByte();
            // The length is big-endian. For example, b3 = 0x00 and b4 = 0x10 give 16.
            var blocklength = 256 * b3 + b4;

            //SOFマーカーのとき。(Baseline DCT)
            if (b1 == 0xFF & b2 == 0xC0)
            {
                return true;
            }
            //プログレスJPEGファイルのとき。(Progressive DCT)
            else if (b1 == 0xFF & b2 == 0xC2)
            {
                bProgressive = true;
                return true;
            }

            //次のヘッダーまで移動。
            binaryReader.BaseStream.Seek(blocklength - 2, SeekOrigin.Current);
            return false;
        }

        /// <summary>
        /// 開始マーカーの存在しないファイルを指定したときは、エラーにする
        /// </summary>
        /// <param name="binaryReader">バイナリリーダー</param>
        /// <returns>判定結果</returns>
        private static bool checkSOI(BinaryReader binaryReader)
        {
            // A file shorter than two bytes makes ReadByte throw, and that is caught here as not
            // JPEG.
            byte b1 = 0;
            byte b2 = 0;
            try
            {
                b1 = binaryReader.ReadByte();
                b2 = binaryReader.ReadByte();
            }catch {
                return false;
            }
            //JPEGかどうかを判定する。
            if (b1 == 0xFF & b2 == 0xD8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// フォルダアクセス可能かのチェック結果
        /// </summary>
        /// <param name="dirPath">フォルダパス</param>
        /// <returns>判定結果</returns>
        public static bool CheckDirectoryAccess(string dirPath)
        {
            try
            {
                var info1 = new DirectoryInfo(dirPath);
                // The checks run in order: not a folder, system folder, hidden folder. Each one
                // logs its reason before returning false.
                if ((info1.Attributes & FileAttributes.Directory) == 0)
                {
                    YALog.AppLog.Instance.Error("■■■■ フォルダではない:" + dirPath);
                    return false;
                }
                if ((info1.Attributes & FileAttributes.System) != 0)
                {
                    YALog.AppLog.Instance.Error("■■■■ システムフォルダ:" + dirPath);
                    return false;
                }
                if ((info1.Attributes & FileAttributes.Hidden) != 0)
                {
                    YALog.AppLog.Instance.Error("■■■■ 隠しフォルダ:" + dirPath);
                    return false;
                }
                // For "C:\Program Files\App\Data", GetFirstDir returns "C:\Program Files", and the
                // path becomes "c:\program files". That is a substring of both list entries, so
                // the folder is rejected. A drive root such as "C:\" gives "c:\", which is
                // contained in a Program Files path on that drive and is also rejected.
                var rootDirPath = GetFirstDir(info1, info1.Parent).FullName.ToLower();
                foreach (var path in NotAvailableDirList)
                {
                    if (path.ToLower().Contains(rootDirPath))
                    {
                        YALog.AppLog.Instance.Error("■■■■ [" + path + "]除外対象フォルダ:" + rootDirPath + "-" + dirPath);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading attributes or climbing to the parent is logged with
                // the path, and the folder is treated as not usable.
                YALog.AppLog.Instance.Error(ex, "path:" + dirPath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// ドライブ直下のフォルダを取得
        /// </summary>
        /// <param name="dirInfo1">現在のフォルダ</param>
        /// <param name="dirInfo2">親フォルダ</param>
        /// <returns>ドライブ直下のフォルダ</returns>
        private static DirectoryInfo GetFirstDir(DirectoryInfo dirInfo1, DirectoryInfo dirInfo2)
        {
            // The method climbs until the grandparent is the drive root. For "C:\a\b\c", the calls
            // are (c, b), then (b, a), then (a, C:\). C:\ has no parent, so "C:\a" is returned.
            if (dirInfo2 == null || dirInfo2.Parent == null)
            {
                return dirInfo1;
            }
            else
            {
                return GetFirstDir(dirInfo2, dirInfo2.Parent);
            }
        }
    }
}
