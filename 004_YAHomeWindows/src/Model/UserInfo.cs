/*
 * Persists user credentials. The XML holds only the encrypted mail address, password and seq id,
 * under the element names MailAddress, Password and SeqId. The plain properties encrypt on every
 * set and decrypt on every get through CryptionUtil. Login holds the session, and its presence is
 * what makes IsLogin true.
 */
using System.Xml.Serialization;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Model
{
    public class UserInfo
    {
        //自動ログインを行うかどうか
        public bool? UseAutoLogin { get; set; }

        //暗号化されたメールアドレス。
        //メールアドレスが入力されているかどうかは、ここがnullかで判定する必要がある。
        [XmlElement("MailAddress")]
        public string EncryptedMailAddress { get; set; }

        //メールアドレスを暗号化したり暗号化を解除する処理は常にここで行われる。
        [XmlIgnore]
        public string MailAddress
        {
            get
            {
                // Decrypted again on each read; the plain text is never stored in this object.
                return CryptionUtil.Decrypt(EncryptedMailAddress);
            }
            set
            {
                // Assigning replaces the encrypted field, which is what gets serialized.
                EncryptedMailAddress = CryptionUtil.Encrypt(value);
            }
        }

        //暗号化されたパスワード。
        //パスワードが入力されているかどうかは、ここがnullかで判定する必要がある。
        [XmlElement("Password")]
        public string EncryptedPassword { get; set; }
        //パスワードを暗号化したり暗号化を解除する処理は常にここで行われる。
        [XmlIgnore]
        public string Password
        {
            get
            {
                return CryptionUtil.Decrypt(EncryptedPassword);
            }
            set
            {
                EncryptedPassword = CryptionUtil.Encrypt(value);
            }
        }
        /// <summary>
        /// Same pattern as the mail address and password: the encrypted form is serialized and the
        /// plain form is derived on access.
        /// </summary>
        [XmlElement("SeqId")]
        public string EncryptedSeqId { get; set; }
        [XmlIgnore]
        public string SeqId
        {
            get
            {
                return CryptionUtil.Decrypt(EncryptedSeqId);
            }
            set
            {
                EncryptedSeqId = CryptionUtil.Encrypt(value);
            }
        }
        //ログイン済みかどうか
        [XmlIgnore]
        public bool IsLogin => (Login != null);

        //ログインが成功した場合は、ログインで取得した値が代入される。
        //このプロパティが設定されていれば、自動ログインを行える
        public LoginInfo Login { get; set; }

        /// <summary>
        /// ログアウトの処理
        /// </summary>
        public void DoLogout()
        {
            // Only the session is dropped, so IsLogin becomes false. The stored encrypted
            // credentials stay as they are.
            if (Login != null)
            {
				// LoginのFieldホルダーをnullにする
				Login = null;
            }
        }

        //暗号化されたログイン情報が無いかどうか
        public bool CheckNoEncryptedLoginData()
        {
            // True only when both the encrypted mail address and the encrypted password are empty
            // or null. SeqId is not considered.
            return string.IsNullOrEmpty(EncryptedMailAddress) && string.IsNullOrEmpty(EncryptedPassword);
        }
    }
}
