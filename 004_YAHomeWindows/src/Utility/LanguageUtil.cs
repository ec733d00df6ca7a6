using System.Globalization;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// 言語ユーティリティ
    /// </summary>
    public class LanguageUtil
    {
        /// <summary>
        /// 国名を取得
        /// </summary>
        /// <returns>国名 ja or en</returns>
        public static string GetLanguageId()
        {
            // This is a two-letter language code, not a country: "ja" for ja-JP, "en" for en-US.
            return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }
    }
}
