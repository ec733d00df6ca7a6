/*
 * Term selection page in the album flow, between folder selection and semi-automatic selection. It
 * narrows the current album's photos to a date range through the TermSelect control, then saves
 * the range and the narrowed list to the album. mTermPhotoList remembers the list this page wrote,
 * so LoadedHandler can tell whether an earlier page has since replaced the album's list and the
 * old range selection must be cleared. ManualSelect_Click reuses AfterFunction, then opens the
 * selection dialog and picks the next page from how many photos were chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;
using YALog;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// 写真の期間選択画面
    /// </summary>
    public partial class TermPage : PageBase
    {
        /// <summary>
        /// この画面で期間を絞って作成中アルバムに書き込んだ写真
        /// </summary>
        private List<PhotoMetaData> mTermPhotoList;

        /// <summary>
        /// 戻る時に遷移するページタイプ
        /// </summary>
        public override PageType BackPageType => PageType.FolderSelect;

        /// <summary>
        /// 現在のページタイプ
        /// </summary>
        public override PageType CurrentPageType => PageType.Term;

        /// <summary>
        /// 次へ進む時に遷移するページタイプ
        /// </summary>
        public override PageType NextPageType => PageType.SemiAutoSelect;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TermPage()
        {
            InitializeComponent();
            InitializePage();
            // クリック系のログ
            screenId = Log_ScreenId.Term1;
        }

        /// <summary>
        /// ロードハンドラ
        /// </summary>
        /// <returns>true: ロード成功</returns>
        public override bool LoadedHandler()
        {
            var photoList = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PhotoMetaDataList;
            // フォルダ選択から新しい写真が来た時は、その写真全体から期間を選び直す
            if (photoList != mTermPhotoList)
            {
                TermSelect.ClearPhotoMetaDataList();
            }
            TermSelect.InitializeControl(photoList);
            return base.LoadedHandler();
        }

        /// <summary>
        /// 期間内の写真と期間を作成中アルバムに書き込む
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <returns>true: 次画面へ遷移可能</returns>
        public override bool AfterFunction(object sender)
        {
            // With no photos in the range, a message is shown, the album is left unchanged and
            // navigation is blocked.
            if (TermSelect.PhotoMetaDataList.Count == 0)
            {
                DialogController.Instance.ShowInfoDialog(Properties.Resources.ID004_01, ButtonType.Close);
                return false;
            }
            try
            {
                var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
                album.Term = new TermInfo(TermSelect.GetStartDate(), TermSelect.GetEndDate());
                // The same list object goes to both the album and the field, so the next load sees
                // them as equal and keeps the control's state.
                album.PhotoMetaDataList = mTermPhotoList = TermSelect.PhotoMetaDataList;
                // Resetting this to false sends the normal Next path through semi-automatic
                // selection; the manual path sets it again afterwards.
                album.UseSelectedPhotoOnly = false;
                TempAlbumInfoAccessor.Instance.Save();
                return true;
            }
            catch (Exception e)
            {
                // A failure while writing or saving is logged and its message is shown, and the
                // page does not advance.
                AppLog.Instance.Error(e);
                DialogController.Instance.ShowInfoDialog(e.Message, ButtonType.Close);
                return false;
            }
        }

        /// <summary>
        /// ページをリセットする
        /// </summary>
        public override void ResetPage()
        {
            TermSelect.ClearPhotoMetaDataList();
            // Clearing the field makes the next LoadedHandler treat the album's list as new.
            mTermPhotoList = null;
            // 写真選択ダイアログに残る前のアルバムの写真も消す
            DialogController.Instance.ResetData();
            base.ResetPage();
        }

        /// <summary>
        /// 期間内の写真から自分で選ぶ
        /// </summary>
        private void ManualSelect_Click(object sender, RoutedEventArgs e)
        {
            // This runs the same validation and save as the Next path, so the term is stored
            // before the dialog opens.
            if (!AfterFunction(sender))
            {
                return;
            }
            var album = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
            // If the dialog is not accepted, the page stays put; the album keeps the term saved
            // above.
            if (!DialogController.Instance.ShowSemiAutoSelectDialog(album.PhotoMetaDataList).Accepted)
            {
                return;
            }
            // 必要枚数を選んだ時は選んだ写真だけで解析に進み、足りない時は残りをおまかせで選ぶ
            var count = album.GetUserSelectedPhotoCount();
            // For example, with 10 frames required, 12 selected photos give true and skip straight
            // to analysis, while 6 give false and continue to semi-automatic selection. Zero
            // selected is always false.
            var selectedOnly = 0 < count && TempAlbumInfoAccessor.Instance.GetRequiredFrameNum() <= count;
            album.UseSelectedPhotoOnly = selectedOnly;
            // The flag is saved before navigating so the next page reads it.
            TempAlbumInfoAccessor.Instance.Save();
            PageController.Instance.NextPage(selectedOnly ? PageType.IOProc : NextPageType);
        }
    }
}
