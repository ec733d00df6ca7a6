/*
 * Lets the user pick a date with three combo boxes for year, month and day. The year range comes
 * from application settings, months are 1–12 and days are always 1–31. Construction fills the
 * lists and selects a default date. `SetDate` and `SetDefaultDate` write a date into the boxes
 * through `SetSelectedDate`. When the user changes a box, the matching handler rebuilds the date
 * as digits. If the day doesn't exist in that month, the day is lowered until the date is valid,
 * and `DateChange` is then called with the control's `Name`. `SelectedDate` reads the selected
 * items back and returns null when any part is empty or the combination isn't a real date.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// TermControl.xaml の相互作用ロジック
    /// </summary>
    public partial class TermControl : UserControl
    {
        #region フィールド

        /// <summary> 数字でない文字列コード</summary>
        const string NOT_NUMBER = "[^0-9]";

        #endregion

        #region プロパティ

        /// <summary>選択日付</summary>
        public DateTime? SelectedDate
        {
            get
            {
                // Reads each box's selected `DateItem` value rather than its text, so only an
                // actual item selection counts.
                string yyyy = (cmbxYYYY.SelectedValue as DateItem).DateValue;
                string mm = (cmbxMM.SelectedValue as DateItem).DateValue;
                string dd = (cmbxDD.SelectedValue as DateItem).DateValue;

                if (string.IsNullOrEmpty(yyyy) || string.IsNullOrEmpty(mm) || string.IsNullOrEmpty(dd))
                {
                    return null;
                }

                // Parses as year/month/day. A combination that passes the emptiness check but
                // isn't a real date, such as day 31 in a 30-day month, returns null.
                if (DateTime.TryParse($"{yyyy}/{mm}/{dd}", out var date))
                {
                    return date;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>デフォルト日付</summary>
        public DateTime DefaultDateTime { get; set; }

        /// <summary>
        /// 枠線文字列
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// 画像データ
        /// </summary>
        public BitmapImage SelectedImage
        {
            get { return (BitmapImage)GetValue(SelectedImageProperty); }
            set { SetValue(SelectedImageProperty, value); }
        }

        #endregion プロパティ

        /// <summary>
        /// 日付の検索用デリゲート
        /// </summary>
        /// <param name="controlName">コントロール名</param>
        /// <returns>日付の存在有無</returns>
        public delegate bool DateChangeDelegate(string controlName);

        /// <summary>
        /// 日付の検索用デリゲートプロパティ
        /// </summary>
        public DateChangeDelegate DateChange { get; set; }

        /// <summary>ヘッダーメッセージのプロパティ登録</summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(string), typeof(TermControl),
                new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// サムネイル画像のプロパティ登録
        /// </summary>
        public static readonly DependencyProperty SelectedImageProperty =
            DependencyProperty.Register("SelectedImage", typeof(BitmapImage), typeof(TermControl), new PropertyMetadata(null));

        /// <summary>
        /// initialize TermControl
        /// </summary>
        public TermControl()
        {
            // `InitializeControl` has to run after `InitializeComponent`, because it fills the
            // combo boxes that `InitializeComponent` creates.
            InitializeComponent();

            InitializeControl();
        }

        /// <summary>
        /// 枠線のコントロールの初期化
        /// </summary>
        public void InitializeControl()
        {
            // The year list runs from `TermYear.Min` to `TermYear.Max` inclusive, giving `Max -
            // Min + 1` items. There are none if `Min` is greater than `Max`.
            var systemInfo = ApplicationSettingsAccessor.Instance.Settings.SystemInfo;
            int min = systemInfo.TermYear.Min;
            int max = systemInfo.TermYear.Max;

            // Items are added, not replaced, so this loop expects the lists to start empty.
            for (int i = min; i <= max; i++)
            {
                cmbxYYYY.Items.Add(new DateItem(i, DateType.Year));
            }

            for (int i = 1; i <= 12; i++)
            {
                cmbxMM.Items.Add(new DateItem(i, DateType.Month));
            }

            // Days always run from 1 to 31 whatever the month; an impossible day is corrected in
            // `SelectionChangedCommon`.
            for (int i = 1; i <= 31; i++)
            {
                cmbxDD.Items.Add(new DateItem(i, DateType.Day));
            }
            // Called without an offset, so the initial selection is the `EndDateTime` of today.
            SetDefaultDate();
        }

        /// <summary>
        /// 日付文字列から日付を設定する。
        /// </summary>
        /// <param name="dateString">日付文字列</param>
        public void SetDate(string dateString)
        {
            // The string goes through `DateTimeUtil.ToDateTime` and then takes the same path as a
            // `DateTime`.
            var dateTime = DateTimeUtil.ToDateTime(dateString);
            SetDate(dateTime);
        }

        /// <summary>
        /// 日付を設定する。
        /// </summary>
        /// <param name="dateTime">日付</param>
        public void SetDate(DateTime dateTime)
        {
            SetSelectedDate(dateTime);
        }

        /// <summary>
        /// 本日を初期日付に設定する。
        /// </summary>
        /// <param name="day">経過日数</param>
        internal void SetDefaultDate(int? day = null)
        {
            DateTime currentDate;

            // With an offset, the default is the `StartDateTime` of now plus that many days, for
            // example -30 for thirty days back. Without an offset, it is the `EndDateTime` of now.
            if (day != null)
            {
                currentDate = DateTimeUtil.StartDateTime(DateTime.Now.AddDays((int)day));
            }
            else
            {
                currentDate = DateTimeUtil.EndDateTime(DateTime.Now);
            }

            // The computed default is kept in `DefaultDateTime` so callers can read it back after
            // the selection changes.
            DefaultDateTime = currentDate;
            SetSelectedDate(currentDate);
        }

        /// <summary>
        /// 指定した日付を設定する。
        /// </summary>
        /// <param name="dateTime">日付</param>
        private void SetSelectedDate(DateTime dateTime)
        {
            // Setting `Text` depends on it matching an item's text, as formatted by
            // `DateItem.GetText`, to move the selection.
            cmbxYYYY.Text = DateItem.GetText(dateTime.Year, DateType.Year);
            cmbxMM.Text = DateItem.GetText(dateTime.Month, DateType.Month);
            cmbxDD.Text = DateItem.GetText(dateTime.Day, DateType.Day);

            // 日付に該当するアイテムが存在しない場合は自リストから探索する
            if (string.Compare(dateTime.Day.ToString(), (cmbxDD.SelectedValue as DateItem).DateValue, StringComparison.OrdinalIgnoreCase) != 0)
            {
                string dayString = dateTime.Day.ToString() + Properties.Resources.ID206_13;
                for (int i = 0, max = cmbxDD.Items.Count; max > i; i++)
                {
                    if (string.Compare(dayString, cmbxDD.Items[i].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        cmbxDD.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 年の値が変更された
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void cmbxYYYY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events without both an added and a removed item, such as the first selection
            // into an empty box. It also ignores re-selection of the same text, which ends the
            // cycle when `SetSelectedDate` writes back an unchanged value.
            if (e.AddedItems.Count <= 0 || e.RemovedItems.Count <= 0)
            {
                return;
            }
            if (string.Compare(e.AddedItems[0].ToString(), e.RemovedItems[0].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return;
            }

            if (this.IsDateSet())
            {
                // The new year is taken from `AddedItems`, because inside `SelectionChanged` the
                // box's `Text` can still hold the old value. Non-digits are removed so only the
                // number is used.
                string yyyy = Regex.Replace(e.AddedItems[0].ToString(), NOT_NUMBER, string.Empty);
                string mm = Regex.Replace(cmbxMM.Text, NOT_NUMBER, string.Empty);
                string dd = Regex.Replace(cmbxDD.Text, NOT_NUMBER, string.Empty);
                SelectionChangedCommon(yyyy, mm, dd);
            }
        }

        /// <summary>
        /// 月の値が変更された
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void cmbxMM_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if ((e as SelectionChangedEventArgs).AddedItems.Count <= 0 || (e as SelectionChangedEventArgs).RemovedItems.Count <= 0)
            {
                return;
            }
            if (string.Compare((e as SelectionChangedEventArgs).AddedItems[0].ToString(), (e as SelectionChangedEventArgs).RemovedItems[0].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return;
            }

            if (this.IsDateSet())
            {
                // Same pattern for the month box: the changed month comes from `AddedItems`, and
                // the other two parts from the boxes' current text with non-digits removed.
                string yyyy = Regex.Replace(cmbxYYYY.Text, NOT_NUMBER, string.Empty);
                string mm = Regex.Replace((e as SelectionChangedEventArgs).AddedItems[0].ToString(), NOT_NUMBER, string.Empty);
                string dd = Regex.Replace(cmbxDD.Text, NOT_NUMBER, string.Empty);
                SelectionChangedCommon(yyyy, mm, dd);
            }
        }

        /// <summary>
        /// 日の値が変更された
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void cmbxDD_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if ((e as SelectionChangedEventArgs).AddedItems.Count <= 0 || (e as SelectionChangedEventArgs).RemovedItems.Count <= 0)
            {
                return;
            }

            if (string.Compare((e as SelectionChangedEventArgs).AddedItems[0].ToString(), (e as SelectionChangedEventArgs).RemovedItems[0].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                return;
            }

            // The day handler also runs when `SelectionChangedCommon` lowers an invalid day, which
            // rebuilds the date with the corrected day.
            if (this.IsDateSet())
            {
                string yyyy = Regex.Replace(cmbxYYYY.Text, NOT_NUMBER, string.Empty);
                string mm = Regex.Replace(cmbxMM.Text, NOT_NUMBER, string.Empty);
                string dd = Regex.Replace((e as SelectionChangedEventArgs).AddedItems[0].ToString(), NOT_NUMBER, string.Empty);
                SelectionChangedCommon(yyyy, mm, dd);
            }
        }

        /// <summary>
        /// 日付の変動に伴う共通処理
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日</param>
        private void SelectionChangedCommon(string year, string month, string day)
        {
            DateTime date;
            // Lowers the day one step at a time until the date parses. For example, February in a
            // non-leap year with day 31 fails at 31, 30 and 29, then succeeds at 28.
            while (!DateTime.TryParse(year + '/' + month + '/' + day, out date))
            {
                int d = Convert.ToInt32(day);
                d -= 1;
                day = d.ToString();
            }
            // Writing the corrected date back to the boxes can change the day selection and
            // trigger the day handler. `DateChange` then reports the change with this control's
            // `Name`.
            SetSelectedDate(date);

            // 更新
            DateChange?.Invoke(Name);
        }

        /// <summary>
        /// 日付がすべての値が設定されているか
        /// </summary>
        /// <returns>設定の有無</returns>
        private bool IsDateSet()
        {
            bool ret = false;

            // 年月日の設定が切りされているか確認
            if (!string.IsNullOrEmpty(cmbxYYYY.Text) && !string.IsNullOrEmpty(cmbxMM.Text) && !string.IsNullOrEmpty(cmbxDD.Text))
            {
                ret = true;
            }
            return ret;
        }
    }
}
