/*
 * Sorts an expiry date into Caution, Notice or None by the number of whole days left, and returns
 * that day count through an out parameter.
 */
using System;
using YAHomeWindows.Common;

namespace YAHomeWindows.Helper
{
    public static class DateTimeHelper
    {

        public static ExpireDateType CheckExpireDateType(DateTime expireDate, out int days)
        {
            // TimeSpan.Days truncates toward zero: 7 days and 23 hours gives 7, and 10 hours in
            // the past gives 0, which is still Caution.
            days = (expireDate - DateTime.Now).Days;

            if (0 <= days && days <= 7)
            {
                return ExpireDateType.Caution;
            }
            else if (8 <= days && days <= 30)
            {
                return ExpireDateType.Notice;
            }

            // Negative counts and counts above 30 both give None.
            return ExpireDateType.None;
        }


    }
}
