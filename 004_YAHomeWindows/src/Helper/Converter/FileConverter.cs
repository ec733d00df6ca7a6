/*
 * Packs existing files into an in-memory ZIP and returns its bytes. CreateZipBytes walks the path
 * list, and for each file AddFile opens it for shared reading. GetFilePath picks the entry name,
 * an optional root folder goes in front of it, and WriteData copies the file's contents into the
 * entry.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;

namespace YAHomeWindows.Helper.Converter
{
    public class FileConverter
    {
        /// <summary>
        /// ファイルパスのリストを元にZIP化する
        /// </summary>
        /// <param name="pathList"></param>
        /// <param name="rootName"></param>
        /// <param name="dirName"></param>
        /// <returns></returns>
        public static byte[] CreateZipBytes(List<String> pathList, String rootName = default, String dirName = default)
        {
            using (var ms = new MemoryStream())
            {
                // The archive is disposed before ToArray because ZipArchive writes its central
                // directory on disposal; reading the stream earlier would give an incomplete ZIP.
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
                {
                    foreach (String path in pathList)
                    {
                        // Paths that do not exist are skipped without error, so an empty list, or
                        // one with no existing files, gives an empty archive.
                        if (File.Exists(path))
                        {
                            AddFile(rootName, path, zip, dirName);
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// ZIPに指定ファイルを追加する
        /// </summary>
        /// <param name="rootName"></param>
        /// <param name="path"></param>
        /// <param name="zip"></param>
        private static void AddFile(String rootName, String path, ZipArchive zip, String dirName)
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var filePath = GetFilePath(path, dirName);
                if (!String.IsNullOrEmpty(rootName))
                {
                    // Path.Combine joins with the platform separator, so rootName "album" and
                    // "a.jpg" give "album\a.jpg" on Windows.
                    filePath = Path.Combine(rootName, filePath);
                }
                WriteData(zip.CreateEntry(filePath), fs);
            }
        }

        /// <summary>
        /// ZIPデータを書き込む
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="fs"></param>
        private static void WriteData(ZipArchiveEntry entry, FileStream fs)
        {
            using (var entryStream = entry.Open())
            {
                fs.CopyTo(entryStream);
            }
        }

        /// <summary>
        /// ファイルパスを作成する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="dirName"></param>
        /// <returns></returns>
        private static String GetFilePath(String path, String dirName)
        {
            if (string.IsNullOrEmpty(dirName))
            {
                return Path.GetFileName(path);
            }
            else
            {

                // The entry name starts at the first place dirName occurs in the path, so
                // C:\data\photos\x.jpg with "photos" gives photos\x.jpg. If dirName does not
                // occur, IndexOf returns -1 and Substring throws.
                int index = path.IndexOf(dirName);
                return path.Substring(index);
            }
        }
    }
}
