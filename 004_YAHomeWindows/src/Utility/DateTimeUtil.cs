/*
 * Converts between date strings and DateTime values. It covers exact parsing of EXIF-style or
 * separator-based dates, lenient parsing, UTC-to-local display conversion, day-boundary values and
 * log timestamps. ToDateTime picks a set of formats from the format type, using GetDateFormats for
 * the separated forms, and parses with the invariant culture. The other methods stand alone.
 */
using System;
using System.Globalization;
using YAHomeWindows.Common;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// 日時ユーティリティ
    /// </summary>
    public class DateTimeUtil
    {
        /// <summary>EXIF日時の書式</summary>
        private const string EXIF_DATE_TIME_FORMAT = "yyyy:MM:dd HH:mm:ss";

        /// <summary>日時文字列の書式（ログと同じ）</summary>
        private const string LOG_DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>変換後の日時文字列の書式</summary>
        private const string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// 日付文字列を日時に変換する。None は EXIF 書式（yyyy:MM:dd HH:mm:ss）、
        /// Slash / Hyphen / Dot はその区切りの年月日（時刻は任意）。変換できない場合は DateTime.MinValue。
        /// </summary>
        /// <param name="dateString">日付文字列</param>
        /// <param name="formatType">日付書式種別</param>
        /// <returns>日時</returns>
        public static DateTime ToDateTime(string dateString, DateFormatType formatType = DateFormatType.None)
        {
            string[] formats;
            switch (formatType)
            {
                case DateFormatType.Slash:
                    formats = GetDateFormats("/");
                    break;
                case DateFormatType.Hyphen:
                    formats = GetDateFormats("-");
                    break;
                case DateFormatType.Dot:
                    formats = GetDateFormats(".");
                    break;
                // None, and any other enum value, accept only the EXIF layout with colons in the
                // date part.
                default:
                    formats = new string[] { EXIF_DATE_TIME_FORMAT };
                    break;
            }

            DateTime result;
            // On failure, result keeps its default, DateTime.MinValue, and the error is logged. A
            // null string fails the same way. For example, a slash-separated date passed with None
            // fails here.
            if (!DateTime.TryParseExact(dateString, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                YALog.AppLog.Instance.Error($"日付変換失敗 dateString:{dateString} formatType:{formatType}");
            }
            return result;
        }

        /// <summary>
        /// 区切り文字ごとの年月日（時刻は任意）の書式
        /// </summary>
        private static string[] GetDateFormats(string separator)
        {
            // Quoting the separator makes it a literal, which matters for "/" because it is
            // otherwise the date-separator specifier. Single M, d and H accept one or two digits,
            // while minutes and seconds need two.
            string date = string.Format("yyyy'{0}'M'{0}'d", separator);
            // Three formats are tried: the date only, the date with hours, minutes and seconds,
            // and the date with hours and minutes.
            return new string[] { date, date + " H:mm:ss", date + " H:mm" };
        }

        /// <summary>
        /// 日の開始日時（0:00:00）
        /// </summary>
        public static DateTime StartDateTime(DateTime dateTime)
        {
            // Date zeroes the time of day and keeps the original Kind.
            return dateTime.Date;
        }

        /// <summary>
        /// 日の終了日時（23:59:59）
        /// </summary>
        public static DateTime EndDateTime(DateTime dateTime)
        {
            // The result has no fractional seconds, so a time later within the final second falls
            // after it. Its Kind is Unspecified whatever the input's Kind.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 23, 59, 59);
        }

        /// <summary>
        /// 日時文字列を日時に変換する。変換できない場合はnull。
        /// </summary>
        public static DateTime? ConvertStrToDateTime(string dateString)
        {
            DateTime result;
            // Unlike ToDateTime, this uses the current culture and accepts any format it
            // recognizes; null or unparseable input gives null.
            if (DateTime.TryParse(dateString, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// UTCの日時文字列をローカル時刻の日時文字列（yyyy/MM/dd HH:mm:ss）に変換する。
        /// 変換できない場合は元の文字列を返す。
        /// </summary>
        public static string ConvertUtcToLocalTime(string utcDateString)
        {
            DateTime local;
            // With AssumeUniversal, a string without an offset is treated as UTC, and the parsed
            // value is converted to local time before formatting.
            if (DateTime.TryParse(utcDateString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out local))
            {
                return local.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
            }
            // On failure the input is returned unchanged, so the raw text is still shown.
            return utcDateString;
        }

        /// <summary>
        /// 現在日時のログ用文字列
        /// </summary>
        public static string LogDateTimeString()
        {
            // Uses local time with milliseconds; the invariant culture keeps the separators fixed.
            return DateTime.Now.ToString(LOG_DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
