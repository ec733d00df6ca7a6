namespace YAHomeWindows.Model
{
    /// <summary>
    /// Current user's administrator and UAC state.
    /// </summary>
    public class UserAccount
    {
        /// <summary>
        /// ユーザが管理者か判定
        /// </summary>
        public bool IsAdministrator { get; set; }

        /// <summary>
        /// UACが有効かどうか判定
        /// </summary>
        public bool IsUac { get; set; }
    }

}
