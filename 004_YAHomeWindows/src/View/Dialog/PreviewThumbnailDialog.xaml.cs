/*
 * Shows one photo at a time from a list of thumbnail controls. The user can step left and right
 * through the list, and tick or untick the shown photo for the album while a running count is kept
 * against a limit. InitializeControl must run first to store the list, counts and screen id and to
 * fix the last index; ShowDialog then finds the chosen item and draws it. Every move goes through
 * UpdateThumbnailArea, which refreshes the arrow buttons, loads the image and mirrors the item's
 * check state. The checkbox writes back into the list item's ThumbnailButton, so the choice is
 * shared with the caller's controls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// PreviewThumbnailDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PreviewThumbnailDialog : DialogBase
    {
        #region 写真プレビューダイアログ用DependencyProperty

        /// <summary>
        /// Holds the image built by UpdateThumbnailArea; HideDialog sets it back to null.
        /// </summary>
        public static readonly DependencyProperty ThumbnailImageProperty =
            DependencyProperty.Register(nameof(ThumbnailImage), typeof(BitmapImage), typeof(PreviewThumbnailDialog), new PropertyMetadata());

        /// <summary>写真</summary>
        public BitmapImage ThumbnailImage
        {
            get => (BitmapImage)GetValue(ThumbnailImageProperty);
            set => SetValue(ThumbnailImageProperty, value);
        }
        #endregion

        /// <summary>ボタン有効時透明度</summary>
        public static double ENABLE_OPACITY = 1.0;
        /// <summary>ボタン無効時透明度</summary>
        public static double DISABLE_OPACITY = 0.3;

        #region private変数
        /// <summary>現在枚数</summary>
        private int mCurrentFrame;

        /// <summary>最大枚数</summary>
        private int mMaxFrame;

        /// <summary>現在位置</summary>
        private int mCurrentPos;

        /// <summary>最小位置</summary>
        private int mMinPos;

        /// <summary>最大位置</summary>
        private int mMaxPos;
        #endregion

        /// <summary>写真プレビュー一覧</summary>
        public IReadOnlyList<ThumbnailItemControl> ThumbnailItemList { get; private set; }
        /// <summary>
        /// Chooses which log ids the tap handlers send; it stays Term2 until InitializeControl
        /// replaces it.
        /// </summary>
        private Log_ScreenId screenId = Log_ScreenId.Term2;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PreviewThumbnailDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 写真プレビューダイアログ初期化
        /// </summary>
        /// <param name="thumbnailItemList">サムネイル一覧</param>
        /// <param name="currentFrame">現在のフレーム枚数</param>
        /// <param name="maxFrame">使用可能最大フレーム数</param>
        /// <param name="screenId">画面ID</param>
        public void InitializeControl(IReadOnlyList<ThumbnailItemControl> thumbnailItemList, int currentFrame, int maxFrame, Log_ScreenId screenId)
        {
            ThumbnailItemList = thumbnailItemList;

            mCurrentFrame = currentFrame;
            mMaxFrame = maxFrame;
            this.screenId = screenId;

            // Index of the last item: for 5 items it is 4. With one item it is 0, the case that
            // hides both arrows.
            var count = thumbnailItemList.Count - 1;

            if (count == 0)
            {
                // 一枚しかない場合はサムネイル左右ボタン非表示
                LeftButton.Visibility = Visibility.Collapsed;
                RightButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                LeftButton.Visibility = Visibility.Visible;
                RightButton.Visibility = Visibility.Visible;
            }

            // Upper bound for navigation. The lower bound mMinPos is not assigned in this class,
            // so it keeps its default of 0.
            mMaxPos = count;

            YALog.AppLog.Instance.Trace($"Max Pos:{count}");
        }

        /// <summary>
        /// ダイアログ表示
        /// </summary>
        public void ShowDialog(ThumbnailItemControl thumbnailItem)
        {
            // Sizes come from the window's client area. For a client height of 1080 the minimum
            // height is 895, and UpdateThumbnailArea later uses that value as the image height.
            Thumbnail.MaxWidth = (double)(WindowController.Instance.ClientAreaWidth - 202);
            Thumbnail.MinHeight = (double)(WindowController.Instance.ClientAreaHeight - 185);

            // Compared with ==, so thumbnailItem must be one of the controls held in
            // ThumbnailItemList.
            var current = ThumbnailItemList.ToList().FindIndex(m => m == thumbnailItem);

            mCurrentPos = current;

            YALog.AppLog.Instance.Trace($"Current Pos:{current}");

            UpdateThumbnailArea(current);
        }

        /// <summary>
        /// ダイアログ非表示
        /// </summary>
        public new void HideDialog()
        {
            // This method hides the base one rather than overriding it, so the image is cleared
            // only when the call is made through a PreviewThumbnailDialog reference.
            ThumbnailImage = null;

            base.HideDialog();
        }

        /// <summary>
        /// サムネイル表示部に選択中のサムネイル画像を更新
        /// </summary>
        /// <param name="currentPos">サムネイル位置</param>
        private void UpdateThumbnailArea(int currentPos)
        {
            // Runs first so the arrow buttons match mCurrentPos, which callers update before
            // calling this method.
            CheckDisableButton();

            var thumbnailItem = ThumbnailItemList[currentPos];

            var imagePath = thumbnailItem.SelectedPhoto.ThumbnailImagePath;
            bool roated = false;
            // Falls back to the original image when the thumbnail file is missing. Only in that
            // case is true passed as the third argument to BitmapImageUtil.Create.
            if (!File.Exists(imagePath))
            {
                imagePath = thumbnailItem.SelectedPhoto.OriginalImagePath;
                roated = true;
                YALog.AppLog.Instance.Trace($"□サムネイル無し:{imagePath}");
            }
            else
            {
                roated = false;
                YALog.AppLog.Instance.Trace($"■サムネイルあり:{imagePath}");
            }
            int height = (int)this.Thumbnail.MinHeight;
            ThumbnailImage = BitmapImageUtil.Create(imagePath, height,roated);

            // A null (indeterminate) check state counts as unchecked.
            var isChecked = thumbnailItem.ThumbnailButton.IsChecked ?? false;

            SelectCheckBox.IsChecked = isChecked;

            if (isChecked)
            {
                YALog.AppLog.Instance.Trace($"□チェックあり height:{height}");
            }
            else
            {
                YALog.AppLog.Instance.Trace($"■チェック無し height:{height}");
            }
        }

        /// <summary>
        /// 前の写真ボタンイベントハンドラ
        /// </summary>
        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            // 「前の写真」ボタンタップログを送信する。
            string logId = this.screenId == Log_ScreenId.Term2 ? "㉔" : "㉕";
            // The log id depends on whether the dialog serves Term2 or another screen.
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, logId, "前の写真");

            // Steps back and clamps at mMinPos (0), so a click on the first photo leaves the
            // position unchanged and just redraws.
            --mCurrentPos;

            if (mCurrentPos < mMinPos)
            {
                mCurrentPos = mMinPos;
            }

            UpdateThumbnailArea(mCurrentPos);
        }

        /// <summary>
        /// 次の写真ボタンイベントハンドラ
        /// </summary>
        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            // 「次の写真」ボタンタップログを送信する。
            string logId = this.screenId == Log_ScreenId.Term2 ? "㉕" : "㉖";
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, logId, "次の写真");

            // Steps forward and clamps at mMaxPos. From 3 with mMaxPos 4 it moves to 4, and a
            // further click stays at 4.
            ++mCurrentPos;

            if (mCurrentPos > mMaxPos)
            {
                mCurrentPos = mMaxPos;
            }

            UpdateThumbnailArea(mCurrentPos);
        }

        /// <summary>
        /// 現在位置に応じて前後ボタンの有効・無効を切り替える
        /// </summary>
        private void CheckDisableButton()
        {
            // At either end the arrow is dimmed to DISABLE_OPACITY and disabled. With a single
            // photo both ends are 0, so both arrows are disabled as well as hidden.
            var left = mCurrentPos == mMinPos;

            if (left)
            {
                LeftButton.Opacity = DISABLE_OPACITY;
                LeftButton.IsEnabled = false;
            }
            else
            {
                LeftButton.Opacity = ENABLE_OPACITY;
                LeftButton.IsEnabled = true;
            }

            var right = mCurrentPos == mMaxPos;
            if (right)
            {
                RightButton.Opacity = DISABLE_OPACITY;
                RightButton.IsEnabled = false;
            }
            else
            {
                RightButton.Opacity = ENABLE_OPACITY;
                RightButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// 閉じるボタンイベントハンドラ
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // 「とじる」ボタンタップログを送信する。
            string logId = this.screenId == Log_ScreenId.Term2 ? "㉓" : "㉔";
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, logId, "とじるボタン");

            HideDialog();
        }

        /// <summary>
        /// 選択チェックボックスイベントハンドラ
        /// </summary>
        private void SelectCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // 選択チェックボックスのタップログを送信する。
            string logId = this.screenId == Log_ScreenId.Term2 ? "㉒" : "㉓";
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, logId, "この写真をアルバムに入れるチェックボックス");

            // Acts on the state the box has after the click: checked means the user is adding this
            // photo, unchecked means removing it.
            if (sender is CheckBox selectCheckBox)
            {
                if (selectCheckBox.IsChecked ?? false)
                {
                    // 最大枚数を超えている可能性があればエラー
                    if (mMaxFrame < (mCurrentFrame + 1))
                    {
                        // Adding is refused once the count has reached the limit. With maxFrame 10
                        // and 10 already chosen, 10 < 11 is true, so the info dialog shows and the
                        // box is unticked again. With 9 chosen, the count becomes 10.
                        var message = Properties.Resources.ID005_00;
                        DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);

                        selectCheckBox.IsChecked = false;
                    }
                    else
                    {
                        // 枚数を增加
                        ++mCurrentFrame;

                        // Mirrors the choice onto the list's own thumbnail button, so the
                        // selection is visible outside this dialog.
                        ThumbnailItemList[mCurrentPos].ThumbnailButton.IsChecked = true;
                    }
                }
                else
                {
                    // 枚数を減少
                    --mCurrentFrame;

                    // Unticking lowers the count and clears the list item's button in the same
                    // way.
                    ThumbnailItemList[mCurrentPos].ThumbnailButton.IsChecked = false;
                }
            }
        }
    }
}
