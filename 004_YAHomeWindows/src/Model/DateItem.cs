/*
 * Builds display text for one date part by pairing a number with its localized unit. The
 * constructor stores the number as a string and picks the year, month or day unit from the
 * resources. ToString joins the two, and GetText is a one-call shortcut that does both.
 */
using YAHomeWindows.Common;
using YAHomeWindows.Properties;

namespace YAHomeWindows.Model
{
    public class DateItem
    {
        //年月日の値
        public string DateValue { get; private set; }
        //単位（年、月、日）
        public string UnitString { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dateValue">年月日の値</param>
        /// <param name="dateType">単位（年、月、日）</param>
        public DateItem(int dateValue, DateType dateType)
        {
            DateValue = dateValue.ToString();
            // A DateType other than Year, Month or Day matches no case, so UnitString stays null
            // and ToString returns only the digits.
            switch (dateType)
            {
                case DateType.Year:
                    UnitString = Resources.ID206_11;
                    break;
                case DateType.Month:
                    UnitString = Resources.ID206_12;
                    break;
                case DateType.Day:
                    UnitString = Resources.ID206_13;
                    break;
            }
        }
        /// <summary>
        /// 表示字列情報を取得
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetText(int value, DateType type)
        {
            // For example, GetText(12, DateType.Month) yields "12" followed by the month unit text
            // from the resources.
            DateItem dateItem = new DateItem(value, type);
            return dateItem.ToString();
        }
        /// <summary>
        /// DateValue UnitStringに表示部分だけの文字列情報を返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // No separator is inserted, so the unit follows the number directly.
            return DateValue + UnitString;
        }
    }
}
