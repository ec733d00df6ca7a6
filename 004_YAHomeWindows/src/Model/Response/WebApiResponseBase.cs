namespace YAHomeWindows.Model.Response
{
    /// <summary>
    /// WebAPIレスポンスベースクラス
    /// </summary>
    public class WebApiResponseBase
    {
        /// <summary>
        /// 結果（-1:未接続）
        /// </summary>
        public int Result { get; set; } = -1;

        /// <summary>
        /// レスポンス正常チェック
        /// </summary>
        /// <returns>正常(True:OK, False:NG)</returns>
        public bool CheckResponse()
        {
            // Only tells whether Result was ever set from its default of -1. Any other value
            // passes, including error codes.
            return this.Result != -1;
        }
    }
}
