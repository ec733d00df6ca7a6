/*
 * Turns a CefSharp Cookie into a single "name:value" string and parses such a string back into a
 * Cookie. TryCreateCookie fills Name and Value through GetName and GetValue. Both of those split
 * on the colon and accept only exactly two non-empty parts, otherwise yielding an empty string.
 */
using CefSharp;

namespace YAHomeWindows.Utility
{
    public class CookieUtil
    {
        /// <summary>
        /// 要素区切り文字
        /// </summary> 
        private const char SPEARATOR_CHAR = ':';

        /// <summary>
        /// CookieをCookie登録用データへ変換
        /// </summary>
        /// <param name="cookie"></param> 
        /// <returns></returns>
        public static string CombineValue(Cookie cookie)
        {
            // A null cookie gives an empty string, which TryCreateCookie later rejects, so it
            // yields no cookie.
            if (cookie == null) return string.Empty;

            return $"{cookie.Name}{SPEARATOR_CHAR}{cookie.Value}";
        }

        /// <summary>
        /// Cookie登録用データからCookieを生成
        /// </summary>
        /// <param name="pairData"></param>
        /// <param name="cookie"></param>
        /// <returns></returns>
        public static bool TryCreateCookie(string pairData, out Cookie cookie)
        {
            // Any non-empty input produces a cookie and true, even when malformed: for "a:b:c"
            // both Name and Value become empty strings.
            if (!string.IsNullOrEmpty(pairData))
            {
                cookie = new Cookie()
                {
                    Name = GetName(pairData),
                    Value = GetValue(pairData)
                };
                return true;
            }

            cookie = null;
            return false;
        }

        /// <summary>
        /// Cookie登録用データに格納されているCookieの名前を取得
        /// </summary>
        /// <param name="pairData"></param>
        /// <returns></returns>
        public static string GetName(string pairData)
        {
            return GetNameOrValue(pairData, 0);
        }

        /// <summary>
        /// Cookie登録用データに格納されているCookieの値を取得
        /// </summary>
        /// <param name="pairData"></param>
        /// <returns></returns>
        public static string GetValue(string pairData)
        {
            return GetNameOrValue(pairData, 1);
        }

        /// <summary>
        /// Cookie登録用データから名称または値を取得(0:Name, 1:Value)
        /// </summary>
        /// <param name="pairData"></param>
        /// <returns></returns>
        private static string GetNameOrValue(string pairData, int pos = 0)
        {
            string nameOrValue = string.Empty;

            if (!string.IsNullOrEmpty(pairData))
            {
                string[] datas = pairData.Split(SPEARATOR_CHAR);

                // A value containing the separator breaks the pair: "id:x:y" splits into three
                // parts and is rejected, and "id:" is rejected for its empty second part.
                if (datas.Length == 2 && !string.IsNullOrEmpty(datas[0]) && !string.IsNullOrEmpty(datas[1]))
                {
                    // pos is 0 for the name and 1 for the value, the only two values its callers
                    // pass.
                    nameOrValue = datas[pos];
                }
            }

            return nameOrValue;
        }
    }
}
