/*
 * Lets the user review photos that TermSelect picks automatically within a date range, then saves
 * them with the photos the user chose by hand. LoadedHandler passes the album's photo list to
 * TermSelect, keeps the photos flagged Absolute in mManualSelectedData and shows the required
 * count. AfterFunction reads mManualSelectedData, so LoadedHandler must run first. AfterFunction
 * checks the count against the required and maximum numbers, merges the manual photos into the
 * automatic list, widens the term to cover their Exif dates and saves the album. The back button
 * opens the manual selection dialog, and CheckAccepted uses its result to save and go on, reload,
 * or clear the manual flags and go back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YALog;
using static YAHomeWindows.Properties.Resources;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// 写真絞込み(AI)選択画面
    /// </summary>
    public partial class SemiAutoSelectPage : PageBase
    {
        /// <summary>
        /// 手動選択写真の格納リスト
        /// </summary>
        private List<PhotoMetaData> mManualSelectedData;

        /// <summary>
        /// 戻る時に遷移するページタイプ
        /// </summary>
        public override PageType BackPageType => PageType.Term;

        /// <summary>
        /// 現在のページタイプ
        /// </summary>
        public override PageType CurrentPageType => PageType.SemiAutoSelect;

        /// <summary>
        /// 次へ進む時に遷移するページタイプ
        /// </summary>
        public override PageType NextPageType => PageType.IOProc;
        // クリック系のログ
        Log_ScreenId screenId = Log_ScreenId.Term3;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SemiAutoSelectPage()
        {
            InitializeComponent();
            InitializePage();
        }

        /// <summary>
        /// ページの初期化処理を行う
        /// </summary>
        public override void InitializePage()
        {
            // This override replaces the base initialization and only writes a start log entry; it
            // does not call base.InitializePage.
            AppLog.Instance.Start();
        }

        /// <summary>
        /// ロードハンドラ
        /// </summary>
        /// <returns>true: ロード成功, false: ロード失敗</returns>
        public override bool LoadedHandler()
        {
            // TermSelect receives the album's own list object, not a copy.
            List<PhotoMetaData> targetList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;
            TermSelect.InitializeControl(targetList);

            // 手動選択写真を取得
            mManualSelectedData = targetList.FindAll(x => x.Absolute.GetValueOrDefault());

            // 必要枚数を設定
            Frame.Content = TempAlbumInfoAccessor.Instance.GetRequiredFrameNum();

            // Frame shows the required number of photos; the base handler still decides the
            // load result.
            return base.LoadedHandler();
        }

        /// <summary>
        /// ロード後動作
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <returns>成功した場合はtrue(次画面遷移可能)、失敗した場合はfalse(次画面遷移不可)</returns>
        public override bool AfterFunction(Object sender)
        {
            // Each early return below leaves the result false, so the page stays put after the
            // check has shown its dialog.
            bool result = false;
            try
            {
                // 必要枚数以下の場合は遷移しない
                if (IsInsufficientNumber())
                {
                    return result;
                }

                // 上限が超えている場合は遷移しない。
                if (IsExceededAnUpperLimitFrameNumber())
                {
                    return result;
                }

                // 撮影期間を取得　※最大値と最小値は、自動抽出と手動選択をまとめる事で最大最小になる場合があるので初期化しておく
                var oldestDay = DateTimeUtil.StartDateTime(TermSelect.TermStart.SelectedDate.GetValueOrDefault());
                // A date picker with no selection gives default(DateTime), and the start and end
                // are set to the start and end of the chosen days.
                var lastDay = DateTimeUtil.EndDateTime(TermSelect.TermEnd.SelectedDate.GetValueOrDefault());

                // 自動選択写真
                var autoSelectData = TermSelect.PhotoMetaDataList;

                // 手動選択写真をマージ
                foreach (var manualSelectedData in mManualSelectedData)
                {
                    // 重複を除く
                    if (!autoSelectData.Exists(x => x.PhotoId.Contains(manualSelectedData.PhotoId)))
                    {
                        // A manual photo is added only when no automatic photo's PhotoId contains
                        // its PhotoId. It is added to TermSelect's own list, which is the list
                        // saved below.
                        autoSelectData.Add(manualSelectedData);

                        // フォト数をカウントアップする前にExif情報から年月日を取得
                        var photoDate = DateTime.Parse(manualSelectedData.ExifDateTime
                                                                  .Substring(0, "yyyy:MM:dd".Length)
                                                                  .Replace(":", "/"));
                        //取得したExif情報の年月日から最大値と最小値をとる
                        if (photoDate < oldestDay)
                        {
                            // The date is parsed from the first ten characters of the Exif string,
                            // with ":" replaced by "/", giving midnight of that day. A shorter or
                            // unparsable string throws, and the catch returns false.
                            oldestDay = photoDate;
                        }

                        // A later photo moves lastDay to midnight of its own day, not to the end
                        // of that day.
                        if (lastDay < photoDate)
                        {
                            lastDay = photoDate;
                        }
                    }
                }

                // 選択写真情報保存
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList = autoSelectData;
                // 期間情報保存
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.Term =
                    new TermInfo(oldestDay, lastDay);
                // アルバム情報書き込み
                TempAlbumInfoAccessor.Instance.Save();
                // Result becomes true only after the photo list, the term and the save have all
                // completed.
                result = true;
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }

            return result;
        }

        /// <summary>
        /// ページをリセットする
        /// </summary>
        public override void ResetPage()
        {
            // The TermSelect list is cleared before the base reset runs.
            TermSelect.ClearPhotoMetaDataList();
            base.ResetPage();
        }

        /// <summary>
        /// 戻るボタンハンドラ
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <param name="e">イベント情報</param>
        public override void BtnBack_Click(Object sender, RoutedEventArgs e)
        {
            // クリックログ
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑬", "戻る", null);
            // 確認ダイアログ表示フラグ
            if (UseConfirmDialog && !ShowConfirmDialog())
            {
                // Returning here leaves the album and the page untouched.
                return;
            }

            // ロード前動作
            if (!BeforeFunction(sender))
            {
                return;
            }
            // The list is read before the term is cleared, and the dialog receives this list.
            var photoMetaDataList =TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;
            // The null-conditional means an album with no term skips the clear.
            TempAlbumInfoAccessor.Instance.CurrentEditAlbum.Term?.Clear();
            // The lambda contains no await, so the dialog and CheckAccepted run one after the
            // other inside LockUI.
            LockUI(async () =>
            {
                //表示ダイアログ呼び出し
                var result = DialogController.Instance.ShowManualSelectDialog(photoMetaDataList);
                //選択内容の判定処理
                CheckAccepted(sender, result);
            });
        }

        /// <summary>
        /// 次へボタンハンドラ
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <param name="e">イベント情報</param>
        public override void BtnNext_Click(Object sender, RoutedEventArgs e)
        {
            // クリックログ
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰", "アルバム作成実行", null);
            // Only the saved original of the auto-selection is cleared, so AfterFunction in the
            // base handler still counts and saves TermSelect's current list.
            TermSelect.ClearPhotoMetaDataList();
            // The base handler performs the rest of the next step for this page.
            base.BtnNext_Click(sender, e);
        }

        /// <summary>
        /// 選ばれたボタンから、次の動作を判定する。
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <param name="result">ダイアログ表示結果</param>
        private void CheckAccepted(Object sender, PhotoSelectDialogResult result)
        {
            // Accepted means the dialog's reflect button was chosen; anything else counts as
            // cancel or close.
            if (result.Accepted)
            {
                //「反映する」が選択された場合
                AppLog.Instance.Trace("OK:反映する");

                // AfterFunction runs its checks again, so too few or too many photos show their
                // dialog here and stop the flow.
                if (AfterFunction(sender))
                {
                    // A positive action from a ManualSelectDialogResult reloads this page so the
                    // remaining photos can be narrowed again; otherwise the page moves straight on
                    // to NextPageType.
                    if (result is ManualSelectDialogResult && result.IsPositiveAction)
                    {
                        AppLog.Instance.Trace("写真範囲③から残り");
                        LoadedHandler();
                    }
                    else
                    {
                        AppLog.Instance.Trace("全てユーザーが選んだため、そのままIO解析に遷移");
                        PageController.Instance.NextPage(NextPageType);
                    }
                }
            }
            else
            {
                //絞り込みが完了した時と、その後に手動選択を使い手動で入力を変更した際に、画像の絶対設定を追加した
                //しかし不能成立時にFalseを挿入せずに遷移するので、元データを全て消していた。
                foreach (var MetaData in TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList)
                {
                    // Clearing Absolute on every photo means LoadedHandler will find no manual
                    // selections the next time it runs.
                    MetaData.Absolute = null;
                }

                TermSelect.ClearPhotoMetaDataList();
                //「キャンセル」または「閉じる」で、手動選択ページへ戻る
                PageController.Instance.BackPage(BackPageType);
            }
        }

        /// <summary>
        /// 指定枚数以下ならtrue、それ以上ならfalseをかえす
        /// </summary>
        /// <returns>true: 写真が不足している、false: 写真が不足していない</returns>
        private bool IsInsufficientNumber()
        {
            // The count is valid only when it is strictly lower than the required number. For
            // example, with 20 required, 20 photos pass and 19 fail.
            var requireNumber = TempAlbumInfoAccessor.Instance.GetRequiredFrameNum();

            // 自動選択写真
            var autoSelectLength = TermSelect.PhotoMetaDataList.Count;
            // 手動選択写真
            var manualSelectLength = mManualSelectedData.Count;

            var photoNumber = autoSelectLength + manualSelectLength;
            var result = photoNumber < requireNumber;
            //指定枚数以下なら
            if (photoNumber < requireNumber)
            {
                // The message differs when no photo is selected at all.
                if (0 < photoNumber)
                {
                    //フォト数が1枚以上
                    var message = ID004_00;
                    DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
                }
                else
                {
                    //フォト数が0枚
                    var message = ID004_01;
                    DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
                }
            }

            return result;
        }

        /// <summary>
        /// 写真最大枚数を超えている場合はtrue、最大枚数以下であればfalse
        /// </summary>
        /// <returns>true: 写真最大枚数を超えている, false: 写真最大枚数の使用範囲内</returns>
        private bool IsExceededAnUpperLimitFrameNumber()
        {
            // 写真最大枚数
            var limit = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.ImageSelect.Max;

            // 自動選択写真
            var autoSelectLength = TermSelect.PhotoMetaDataList.Count;
            // 手動選択写真
            var manualSelectLength = mManualSelectedData.Count;

            var photoNumber = autoSelectLength + manualSelectLength;
            // The limit itself is allowed; for a limit of 100, 100 photos pass and 101 fail.
            var result = limit < photoNumber;

            // 写真最大枚数の上限を超えている場合
            if (limit < photoNumber)
            {
                // The limit is inserted into the resource message as its first format argument.
                var message = string.Format(ID005_07, limit);
                DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
            }

            return result;
        }
    }
}
