/*
 * Session data obtained at login. The mail address, password and user name are marked XmlIgnore,
 * so only LoginTime, Token, DwSid and DwSecureToken go into the XML. The cookie helpers split the
 * stored cookie strings through CookieUtil.
 */
using System;
using System.Xml.Serialization;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Model
{
    public class LoginInfo
    {
        /// <summary>
        /// XmlIgnore keeps this and the next two properties out of serialized output, so they are
        /// empty after a load.
        /// </summary>
        [XmlIgnore]
        public string MailAddress { get; set; }

        [XmlIgnore]
        public string Password { get; set; }

        [XmlIgnore]
        public string UserName { get; set; }

        public DateTime? LoginTime { get; set; }

        public string Token { get; set; }

        public string DwSid { get; set; }

        public string DwSecureToken { get; set; }

        /// <summary>
        /// ログインフォーム表示前に自動ログイン（Web認証）可能かどうかをチェックする
        /// MailAddress, Password, Token, DwSid がすべて有効値のときにチェックOKとなる
        /// </summary>
        public bool DoPreAuthorizeCheck()
        {
            // DwSecureToken and LoginTime are not part of this check.
            return !string.IsNullOrEmpty(MailAddress)
                   && !string.IsNullOrEmpty(Password)
                   && !string.IsNullOrEmpty(Token)
                   && !string.IsNullOrEmpty(DwSid);
        }

        /// <summary>
        /// DwSid is kept as one cookie string. CookieUtil extracts its name part here and its value
        /// part below.
        /// </summary>
        public string GetDwSidName()
        {
            return CookieUtil.GetName(DwSid);
        }

        public string GetDwSidValue()
        {
            return CookieUtil.GetValue(DwSid);
        }

        /// <summary>
        /// Same split as DwSid, applied to DwSecureToken.
        /// </summary>
        public string GetDwSecureTokenName()
        {
            return CookieUtil.GetName(DwSecureToken);
        }

        public string GetDwSecureTokenValue()
        {
            return CookieUtil.GetValue(DwSecureToken);
        }
    }
}
