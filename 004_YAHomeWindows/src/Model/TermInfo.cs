/*
 * Holds a photo date range from a start day to an end day. The parameterized constructor rejects a
 * missing bound, and Clear empties both bounds. The year and text getters return null or empty
 * while a bound is unset.
 */
using System;
namespace YAHomeWindows.Model
{
    public class TermInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TermInfo()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TermInfo(DateTime? startDate, DateTime? endDate)
        {
            // Both bounds are required here. A null start or end throws a general Exception before
            // either property is set.
            if (startDate == null)
            {
                throw new System.Exception("「この日の写真から」の指定日に誤りがあります");
            }
            if (endDate == null)
            {
                throw new System.Exception("「この日の写真まで」の指定日に誤りがあります");
            }
            StartDate = startDate;
            EndDate = endDate;
        }

        /// <summary>
        /// この日の写真から
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// この日の写真まで
        /// </summary>
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// 削除
        /// </summary>
        public void Clear()
        {
            StartDate = null;
            EndDate = null;
        }

        /// <summary>
        /// 開始日の年を取得する
        /// </summary>
        /// <returns></returns>
        public string GetStartYear()
        {
            // Returns null, not an empty string, when StartDate is unset.
            return StartDate?.Year.ToString();
        }

        /// <summary>
        /// 終了日の年を取得する
        /// </summary>
        /// <returns></returns>
        public string GetEndYear()
        {
            return EndDate?.Year.ToString();
        }

        /// <summary>
        /// 文字列で取得字する
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Text is produced only when both bounds are present.
            if ((StartDate == null) || (EndDate == null))
            {
                return string.Empty;
            }
            // Uses the current culture's short date format for both bounds.
            return "[" + StartDate.Value.ToShortDateString() + "]～[" + EndDate.Value.ToShortDateString() + "]";
        }
    }
}
