/*
 * Lets the user narrow a photo list to a date range with two date pickers. InitializeControl
 * stores the full list once, sets the pickers from the earliest and latest photo and shows the
 * count. Each picker change reaches DateChange, which logs the tap, handles crossed bounds and
 * filters the stored full list by day. ReflectFilter then refreshes the thumbnails and count.
 * ClearPhotoMetaDataList drops the stored list so the next InitializeControl captures a new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;
using YALog;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// TermSelectControl.xaml の相互作用ロジック
    /// </summary>
    public partial class TermSelectControl : UserControl
    {
        /// <summary>
        /// Unfiltered source for every DateChange; set by the first InitializeControl after
        /// construction or ClearPhotoMetaDataList, and kept even when later calls pass other lists.
        /// </summary>
        private List<PhotoMetaData> mPhotoMetaDataListOrg;

        public int SelectedFrameNum { get; private set; }
        public List<PhotoMetaData> PhotoMetaDataList { get; private set; }

        public TermSelectControl()
        {
            InitializeComponent();

            // Both pickers share one handler, which uses the control name to tell which bound
            // moved.
            TermStart.DateChange += this.DateChange;
            TermEnd.DateChange += this.DateChange;
        }
        private Log_ScreenId screenId = Log_ScreenId.Term3;

        // 期間指定のスライダのモデルを生成する
        public void InitializeControl(List<PhotoMetaData> metaList)
        {
            // メタデータリストを退避
            PhotoMetaDataList = metaList;
            // 退避したオリジナルのメタデータリストを保存
            if (mPhotoMetaDataListOrg == null)
            {
                mPhotoMetaDataListOrg = PhotoMetaDataList;
            }

            // ExifDateTime is a string, so this sorts by text, which matches time order for the
            // yyyy:MM:dd hh:mm:ss form; the stable second OrderBy keeps PhotoId order among equal
            // times, so the lowest PhotoId wins a tie.
            var firstData = PhotoMetaDataList.OrderBy(m => m.PhotoId).OrderBy(m => m.ExifDateTime).FirstOrDefault();
            if (firstData != null)
            {
                this.TermStart.SetDate(firstData.ExifDateTime);
                this.TermStart.SelectedImage = BitmapImageUtil.Create(firstData.ThumbnailFilePath);
            }

            // Latest photo, with ties again going to the lowest PhotoId.
            var sencondData = PhotoMetaDataList.OrderBy(m => m.PhotoId).OrderByDescending(m => m.ExifDateTime).FirstOrDefault();  
            if (sencondData != null)
            {
                this.TermEnd.SetDate(sencondData.ExifDateTime);
                this.TermEnd.SelectedImage = BitmapImageUtil.Create(sencondData.ThumbnailFilePath);
            }

            this.SelectedFrameNum = PhotoMetaDataList.Count;
            this.Frame.Content = SelectedFrameNum;
        }

        /// <summary>
        /// Call this before InitializeControl with a new photo set; otherwise the earlier set stays
        /// the filter source.
        /// </summary>
        public void ClearPhotoMetaDataList()
        {
            this.mPhotoMetaDataListOrg = null;
        }

        public DateTime? GetStartDate()
        {
            return TermStart.SelectedDate;
        }
        public DateTime? GetEndDate()
        {
            return TermEnd.SelectedDate;
        }

        public bool DateChange(string controlName)
        {

            // Firebaseにログ送信
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑯", "日付範囲指定");

            // An unset picker gives default(DateTime), that is DateTime.MinValue, to DateTimeUtil.
            var startDate = DateTimeUtil.StartDateTime(this.TermStart.SelectedDate.GetValueOrDefault());
            var endDate = DateTimeUtil.EndDateTime(this.TermEnd.SelectedDate.GetValueOrDefault());

            // When the bounds cross, the picker that just changed is reset from the other bound
            // via DateTimeUtil.StartDateTime; a name matching neither picker leaves the crossed
            // range as it is.
            if (startDate > endDate)
            {
                if (string.Compare(this.TermStart.Name, controlName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    startDate = DateTimeUtil.StartDateTime(endDate);
                    this.TermStart.SetDate(startDate);
                }
                else if (string.Compare(this.TermEnd.Name, controlName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    endDate = DateTimeUtil.StartDateTime(startDate);
                    this.TermEnd.SetDate(endDate);
                }
            }

            // Needs mPhotoMetaDataListOrg set by InitializeControl. Only the date is compared: a
            // yyyy:MM:dd hh:mm:ss value keeps its first ten characters, with colons turned to
            // slashes, and parses to midnight of that day, so time of day is ignored.
            this.PhotoMetaDataList = this.mPhotoMetaDataListOrg.Where(x => {
                // yyyy:MM:dd hh:mm:ss yyyy:MM:ddとするとスラッシュを求められるので、yyyy:MM:dd形式に、 yyyy:MM:dd 置換して、
                // さらにyyyy/MM/ddに置換して、parse
                return DateTime.Parse(x.ExifDateTime.Substring(0, "yyyy:MM:dd".Length).Replace(":", "/")) >= startDate
                    && DateTime.Parse(x.ExifDateTime.Substring(0, "yyyy:MM:dd".Length).Replace(":", "/")) <= endDate;
            }).ToList();

            var filterResult = this.PhotoMetaDataList;

            // 画面の再表示
            return ReflectFilter(filterResult, false);
        }

        // 再表示(写真選択:期間)
        private bool ReflectFilter(List<PhotoMetaData> filterResult, bool isFirst)
        {
            // 指定期間内の写真無し
            if (filterResult.Count == 0)
            {
                // An empty result still refreshes below: both images end up null and the count
                // shows 0.
                YALog.AppLog.Instance.Trace("★★★ 有効な写真が見つかりませんでした ★★★");
            }

            // 指定期間内の写真リスト
            //写真選択:期間Viewの画像初期化
            this.TermStart.SelectedImage = null;
            // Cleared first so that a bound with no usable file is left blank rather than keeping
            // the previous image.
            this.TermEnd.SelectedImage = null;

            //開始日を指定してるので、開始日がOrderbyのトップとなる


            var start = filterResult.OrderBy(m => m.PhotoId).OrderBy(m => m.ExifDateTime).FirstOrDefault();
            if (start != null)
            {
                // Falls back from the thumbnail to the original file, and to no image if neither
                // exists.
                if (File.Exists(start.ThumbnailFilePath))
                {
                    this.TermStart.SelectedImage = BitmapImageUtil.Create(start.ThumbnailFilePath);
                }
                else if (File.Exists(start.OriginalFilePath))
                {
                    this.TermStart.SelectedImage = BitmapImageUtil.Create(start.OriginalFilePath, 0, true);
                }
                else
                {
                    this.TermStart.SelectedImage = null;
                }
            }
            else
            {
                YALog.AppLog.Instance.Trace("★★★ 開始年月日");
            }

            var end = filterResult.OrderBy(m => m.PhotoId).OrderByDescending(m => m.ExifDateTime).FirstOrDefault();

            if (end != null)
            {
                if (File.Exists(end.ThumbnailFilePath))
                {
                    this.TermEnd.SelectedImage = BitmapImageUtil.Create(end.ThumbnailFilePath);
                }
                else if (File.Exists(end.OriginalFilePath))
                {
                    this.TermEnd.SelectedImage = BitmapImageUtil.Create(end.OriginalFilePath, 0, true);
                }
                else
                {

                    this.TermEnd.SelectedImage = null;
                }

            }
            else
            {
                YALog.AppLog.Instance.Trace("★★★ 終了年月日");
            }

            // Runs only when isFirst is true and the result is non-empty; it moves the pickers to
            // the earliest and latest photo dates.
            if (isFirst && start != null && end != null)
            {
                //写真選択:期間に反映
                var startDate = DateTimeUtil.ToDateTime(start.ExifDateTime);
                var endDate = DateTimeUtil.ToDateTime(end.ExifDateTime);
                // The order of the two SetDate calls keeps the start not after the end: if the new
                // start fits the current end, start goes first; otherwise end is moved first.
                if (startDate <= this.TermEnd.SelectedDate)
                {
                    this.TermStart.SetDate(start.ExifDateTime);
                    this.TermEnd.SetDate(end.ExifDateTime);
                }
                else
                {
                    this.TermEnd.SetDate(end.ExifDateTime);
                    this.TermStart.SetDate(start.ExifDateTime);
                }

            }

            // Number of filtered photos, also shown in the Frame label.
            this.SelectedFrameNum = filterResult.Count;
            this.Frame.Content = SelectedFrameNum;

            return true;
        }
    }
}
