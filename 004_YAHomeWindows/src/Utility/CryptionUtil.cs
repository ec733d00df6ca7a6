/*
 * Encrypts and decrypts strings with AES through RijndaelManaged, using its default 256-bit key
 * and 128-bit block. Encrypt and Decrypt build a machine-bound password by appending the operating
 * system serial numbers read through WMI to a seed constant. GenerateKeyFromPassword then
 * stretches that password with Rfc2898DeriveBytes, a fixed salt and 1500 iterations into the key
 * and IV, so text encrypted on one machine needs the same serial numbers to decrypt. Those two
 * wrappers log errors, swallow them and return an empty string. EncryptStringForSeqId instead uses
 * a constant key and IV and returns a URL-friendly Base64 variant.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// 暗号かユーティリティ
    /// </summary>
    public static class CryptionUtil
    {
        /// <summary>
        /// 暗号化のためのSALT設定
        /// saltを渡さないとRfc2898の第2引数のsaltサイズが8以下になり、例外が発生する
        /// </summary>
        private const string CRYPT_SALT_STRING = "SALT_PLACEHOLDER";

        // 暗号化のためのキーを反復してハッシュを生成するときの反復回数
        // 10からあげる方法もあるようだが、暗号化の復号化には時間がかかる
        private const int DERIVE_ITERATION_COUNT = 1500;

        /// <summary>チップセットシリアル番号取得用のシード値</summary>
        private const string DRAVONOR = "SEED_PLACEHOLDER";

        /// <summary>seqId暗号化用のパスワード</summary>
        private const string PASSWORD_FOR_SEQID = "SEQID_KEY_PLACEHOLDER_0000000000";

        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="src">暗号化用文字列</param>
        /// <returns>暗号化した文字列</returns>
        public static string Encrypt(string src)
        {
            // Start and End bracket the call in the application log, and End sits in finally so it
            // runs on success and on error alike.
            YALog.AppLog.Instance.Start();
            string dstStr = string.Empty;
            try {
                // Null or empty input skips encryption entirely, so the method returns an empty
                // string, the same value it returns after a failure.
                if (!string.IsNullOrEmpty(src)) {
                    string pass;
                    CryptionUtil.CreatePassword(out pass);
                    dstStr = CryptionUtil.EncryptString(src, pass);
                }
            } catch (Exception ex) {
                // Any exception is logged and swallowed, leaving dstStr empty, so callers cannot
                // tell a failure from empty input by the result alone.
                YALog.AppLog.Instance.Error(ex, "暗号化失敗");
            } finally {
                YALog.AppLog.Instance.End();
            }
            return dstStr;
        }

        /// <summary>
        /// 復号化
        /// </summary>
        /// <param name="src">復号化文字列</param>
        /// <returns>復号化された文字列</returns>
        public static string Decrypt(string src)
        {
            YALog.AppLog.Instance.Start();
            string dstStr = string.Empty;
            try {
                if (!string.IsNullOrEmpty(src)) {
                    string pass;
                    CryptionUtil.CreatePassword(out pass);
                    // Input that is not valid Base64, or that was encrypted under another password
                    // such as on another machine, typically throws here and ends as an empty
                    // string through the catch below.
                    dstStr = CryptionUtil.DecryptString(src, pass);
                }
            } catch (Exception ex) {
                YALog.AppLog.Instance.Error(ex, "復号化失敗");
            } finally {
                YALog.AppLog.Instance.End();
            }
            return dstStr;
        }

        /// <summary>
        /// 暗号鍵作成
        /// </summary>
        /// <param name="dstPass">暗号鍵</param>
        private static void CreatePassword(out string dstPass)
        {
            YALog.AppLog.Instance.Start();
            // The seed is assigned first, so if the WMI query fails the password keeps the seed
            // plus any serials appended before the error, and encryption still goes ahead with it.
            dstPass = DRAVONOR;
            // Each Win32_OperatingSystem instance's SerialNumber is appended in enumeration order
            // with its hyphens removed, so for example "AB-12" adds "AB12".
            try
            {
                // WMIにてデータ収集
                using (ManagementClass mc = new ManagementClass("Win32_OperatingSystem"))
                using (ManagementObjectCollection moc = mc.GetInstances())
                {
                    // 複数ある場合は全て設定する
                    foreach (ManagementObject managementObj in moc)
                    {
                        // チップセットシリアル番号取得用のシード値を渡す
                        dstPass += managementObj["SerialNumber"].ToString().Replace("-", String.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "パスワード作成失敗");
            }
            finally { YALog.AppLog.Instance.End(); }
        }

        /// <summary>
        /// AESで暗号化する
        /// </summary>
        /// <param name="sourceString">暗号化したい文字列</param>
        /// <param name="password">暗号化Password</param>
        /// <returns>暗号化された文字</returns>
        public static string EncryptString(string sourceString, string password)
        {

            // RijndaelManagedオブジェクトを作成
            RijndaelManaged aes = new RijndaelManaged();

            // パスワードから共有キーと初期化ベクトルを作成
            byte[] key, iv;
            // KeySize and BlockSize are in bits, so the RijndaelManaged defaults of 256 and 128
            // derive a 32-byte key followed by a 16-byte IV. DecryptString derives them with the
            // same salt, iteration count and order, which is what lets it reverse the result.
            GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);

            // 共有キーと初期化ベクトルを設定する
            aes.Key = key;
            aes.IV = iv;

            // 文字列をバイト型配列に
            byte[] strBytes = Encoding.UTF8.GetBytes(sourceString);

            // 対称暗号化オブジェクトの作成
            ICryptoTransform encryptor = aes.CreateEncryptor();

            // バイト型配列を暗号化
            byte[] encryptBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            // TransformFinalBlock pads to a whole 16-byte block with the default PKCS7 padding, so
            // a 5-byte UTF-8 input becomes 16 bytes and then 24 Base64 characters.
            encryptor.Dispose();

            // バイト型配列を文字列にして返却
            return Convert.ToBase64String(encryptBytes);
        }

        /// <summary>
        /// seqId暗号化文字列
        /// </summary>
        /// <param name="seqId">seqId</param>
        /// <returns>AES暗号化文字列</returns>
        public static string EncryptStringForSeqId(string seqId)
        {
            // RijndaelManagedオブジェクトを作成
            RijndaelManaged aes = new RijndaelManaged();

            // 共有キーと初期化ベクトルを設定する
            aes.Key = Encoding.UTF8.GetBytes(CryptionUtil.PASSWORD_FOR_SEQID);
            // The key and IV come straight from constants rather than from a derivation, so the
            // same seqId encrypts to the same text on every machine. The key setter accepts only
            // 16, 24 or 32 bytes, so the constant's UTF-8 length must be one of those.
            aes.IV = CryptionUtil.INITIALIZATION_VECTOR_FOR_BANNER;

            // 文字列をバイト型配列に
            byte[] strBytes = Encoding.UTF8.GetBytes(seqId);

            // 対称暗号化オブジェクトの作成
            ICryptoTransform encryptor = aes.CreateEncryptor();

            // バイト型配列を暗号化
            byte[] encryptBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            // The Base64 result then has '/' replaced by '_' and '+' by '-', so it can sit in URLs
            // and file names; '=' padding is kept.
            encryptor.Dispose();

            // バイト型配列を文字列にして返却
            return Convert.ToBase64String(encryptBytes).Replace('/','_').Replace('+', '-');
        }

        /// <summary>
        /// AESで暗号化された文字列を復号する
        /// </summary>
        /// <param name="sourceString">暗号化された文字列</param>
        /// <param name="password">暗号化Password</param>
        /// <returns>復号された文字列</returns>
        public static string DecryptString(string sourceString, string password)
        {
            //RijndaelManagedオブジェクトを作成
            RijndaelManaged aes = new RijndaelManaged();

            // パスワードから共有キーと初期化ベクトルを作成
            byte[] key, iv;
            GenerateKeyFromPassword(password, aes.KeySize, out key, aes.BlockSize, out iv);

            // 共有キーと初期化ベクトルを設定する
            aes.Key = key;
            // sourceString must be standard Base64 as produced by EncryptString. Output from
            // EncryptStringForSeqId that contains '-' or '_' makes FromBase64String throw.
            aes.IV = iv;

            // 文字列をバイト型配列に
            byte[] strBytes = Convert.FromBase64String(sourceString);

            // 対称暗号化オブジェクトの作成
            ICryptoTransform decryptor = aes.CreateDecryptor();

            // バイト型配列を復号
            byte[] encryptBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
            decryptor.Dispose();

            // バイト型配列を文字列にして返却
            return Encoding.UTF8.GetString(encryptBytes);
        }

        /// <summary>
        /// パスワードから共有キーと初期化ベクトルを生成する
        /// </summary>
        /// <param name="password">基とするパスワード</param>
        /// <param name="keySize">共有キーのサイズ(bit)</param>
        /// <param name="key">作成した共有キー</param>
        /// <param name="blockSize">初期化ベクトルのサイズ(bit)</param>
        /// <param name="iv">作成した初期化ベクトル</param>
        private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            // 暗号化のためのSALTを設定
            byte[] salt= Encoding.UTF8.GetBytes(CryptionUtil.CRYPT_SALT_STRING);

            // パスワードから共有キーと初期化ベクトルを作成する
            Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);

            // 反復回数を設定する
            deriveBytes.IterationCount = CryptionUtil.DERIVE_ITERATION_COUNT;

            // 共有キーを作成する
            // ビットをバイトに変換するため、8で割る
            key = deriveBytes.GetBytes(keySize / 8);

            // 初期化ベクトルを作成する
            // ビットをバイトに変換するため、8で割る
            iv = deriveBytes.GetBytes(blockSize / 8);
        }

        /// <summary>seqId暗号化用初期化ベクトル16バイト</summary>
        private static readonly byte[] INITIALIZATION_VECTOR_FOR_BANNER = Convert.FromBase64String("AAAAAAAAAAAAAAAAAAAAAA==");
    }
}
