using Newtonsoft.Json;
using System;

namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// ログインレスポンスクラス
    /// </summary>
    public class LoginResponse : WebApiResponseBase
    {
        /// <summary>
        /// 認証フラグ = Result が 2 かどうか
        /// </summary>
        public bool Authorized { get => this.Result == 2; }

        /// <summary>
        /// ユーザーID
        /// </summary>
        [JsonProperty("User")]
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// トークン値
        /// </summary>
        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// ログイン時間
        /// </summary>
        public DateTime LoginTime { get; set; }

        /// <summary>
        /// SEQ ID
        /// </summary>
        public string SeqId { get; set; }

        /// <summary>
        /// UID
        /// </summary>
        public string UID { get; set; }
    }
}
