/*
 * Computes MD5 digests as lowercase hexadecimal strings. One overload hashes a string's UTF-8
 * bytes with an MD5 instance that the caller supplies and disposes. The other hashes a file's
 * contents with an instance it creates and disposes itself.
 */
using System.Security.Cryptography;
using System.Text;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// Hashユーティリティ
    /// </summary>
    public class HashUtil
    {
        /// <summary>
        /// hash化
        /// </summary>
        /// <param name="md5Hash">ハッシュアルゴリズム</param>
        /// <param name="input">文字列</param>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, for example 0x0A gives "0a", so the
                // 16-byte digest yields 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        /// <summary>
        /// MD5ハッシュ値算出クラス
        /// </summary>
        public static string GetMd5Hash(string filePath)
        {
            var md5Sb = new StringBuilder();
            // A missing file yields an empty string instead of an exception, but an error while
            // opening or reading the file still throws.
            if (System.IO.File.Exists(filePath))
            {
                using (var md5 = MD5.Create())
                using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    var data = md5.ComputeHash(fileStream);

                    for (var i = 0; i < data.Length; i++)
                    {
                        md5Sb.Append(data[i].ToString("x2"));
                    }
                }
            }
            return md5Sb.ToString();
        }
    }
}
