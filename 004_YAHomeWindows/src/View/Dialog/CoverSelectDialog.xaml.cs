/*
 * Shows a three-slot carousel of cover designs and saves the cover left in the centre as the
 * user's top cover choice. InitializeDialog must run first. It reads the cover list from remote
 * config and keeps only covers whose category, design id and image file resolve locally. It then
 * builds one item control per kept cover and fills the left, centre and right containers. An arrow
 * click stages the incoming cover in an outer container and runs a slide storyboard built in
 * Root_Loaded; on completion the three containers are refilled around the new centre index, which
 * the confirm handler uses to index the narrowed cover list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Animation;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Model;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// CoverSelectDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CoverSelectDialog : DialogBase
    {
        #region private const

        /// <summary> 表紙画像の高さ </summary>
        private const int COVER_IMAGE_HEIGHT = 380;

        /// <summary> アイコンの高さ </summary>
        private const int COVER_ICON_HEIGHT = 57;

        /// <summary> 再生中フラグ </summary>
        public bool IsPlaying { get; private set; }

        /// <summary> 表紙情報の存在フラグ </summary>
        public bool HasCoverData { get; private set; }

        #endregion

        #region private field

        /// <summary>
        /// Screen id sent with the confirm and cancel tap logs.
        /// </summary>
        private Log_ScreenId screenId = Log_ScreenId.TopCoverDesign;

        /// <summary> 左端チェック用 </summary>
        private int mPos_L2;

        /// <summary> 左第二 </summary>
        private int mPos_L1;

        /// <summary> 中央 </summary>
        private int mPos_C0;

        /// <summary> 右第二 </summary>
        private int mPos_R1;

        /// <summary> 右端チェック用 </summary>
        private int mPos_R2;

        /// <summary> 最小値 </summary>
        private int mHeadPos;

        /// <summary> 最大値 </summary>
        private int mTailPos;

        /// <summary> 方向フラグ </summary>
        private bool mLeftFlag = true;

        /// <summary> 新しい表紙デザインのデータ </summary>
        private List<BannerIconCoverListData> mCoverList;

        /// <summary>
        /// One control per displayable cover, in the same order as the narrowed mCoverList; the
        /// carousel containers hold these controls themselves, while the outer slots get copies.
        /// </summary>
        private ObservableCollection<NewCoverDesignItemControl> mNewCoverList;

        /// <summary> アニメーション（右スライド） </summary>
        private Storyboard mSlideInAnimation;

        /// <summary> アニメーション（左スライド） </summary>
        private Storyboard mSlideOutAnimation;

        /// <summary> アニメーション（停止） </summary>
        private Storyboard mSlideStopAnimation;

        #endregion

        /// <summary>
        /// Starts collapsed with an empty control list; nothing is shown in the carousel until
        /// InitializeDialog fills the containers.
        /// </summary>
        public CoverSelectDialog(ButtonType buttonType = ButtonType.CustomText)
            : base(buttonType)
        {
            InitializeComponent();
            UseCloseButton = true;
            this.Visibility = Visibility.Collapsed;
            mNewCoverList = new ObservableCollection<NewCoverDesignItemControl>();
        }

        public void InitializeDialog()
        {
            #region バナーの表紙デザイン情報が取得できていないときは早々に処理を終了する

            var topBannerList = RemoteConfigAccessor.Instance.TopBannerList;
            // Takes the cover list of the first banner entry that has a non-empty one; if no entry
            // has one, mCoverList becomes null.
            mCoverList = topBannerList.Data.FirstOrDefault((m) => m.CoverList != null && 0 < m.CoverList.Count)?.CoverList;
            // Exactly two covers is rejected because the layout below puts the last cover on the
            // left and the second cover on the right, which with two covers is the same control,
            // and a WPF element can have only one parent.
            if (mCoverList == null || mCoverList.Count == 0 || mCoverList.Count == 2)
            {
                YALog.AppLog.Instance.Error("●●●●表紙デザイン登録エラー");
                return;
            }
            // Set before filtering and cleared again below if filtering leaves an unusable count.
            HasCoverData = true;

            #endregion

            // Clearing both the control list and the containers lets this method run again without
            // leftover items, and the centre returns to index 0.
            mNewCoverList.Clear();
            ClearItems();
            mPos_C0 = 0;

            // 現在表示可能なデータのみをリストに詰める
            var categoryList = InitialInfoDataAccessor.Instance.InitialInfo.CoverDesignCategoryList;
            var shownCovers = new List<BannerIconCoverListData>();
            // Items are named "Item_{n}" by their index among the displayable covers, and mCoverList
            // is narrowed to those covers afterwards, so GetItem looks them up by that list index.
            for (var i = 0; i < mCoverList.Count; i++)
            {
                var item = mCoverList[i];

                var categoryId    = item.CategoryId;
                var designId      = item.CoverImageId;
                var categoryItem  = categoryList.FirstOrDefault((m) => m.DesignCategoryId.Equals(categoryId));
                // A cover is kept only when its category id matches a known category, its image id
                // matches a design in that category, and that design's file exists on disk; any
                // other cover is dropped.
                var caverDataItem = categoryItem?.DesignIdList.FirstOrDefault((m) => m.DesignId.Equals(designId));

                if (caverDataItem != null && File.Exists(caverDataItem.FilePath))
                {
                    var newItem = new NewCoverDesignItemControl();
                    newItem.Name       = $"Item_{mNewCoverList.Count}";
                    newItem.CoverImage = BitmapImageUtil.Create(caverDataItem.FilePath, COVER_IMAGE_HEIGHT);
                    if (!string.IsNullOrEmpty(item.IconUrl))
                    {
                        newItem.Icon = BitmapImageUtil.Create(item.IconUrl, COVER_ICON_HEIGHT);
                    }

                    mNewCoverList.Add(newItem);
                    shownCovers.Add(item);
                }
            }

            // Replacing mCoverList keeps its indices aligned with mNewCoverList and the Item_n
            // names, which PositiveActionHandler relies on when it reads mCoverList[mPos_C0].
            mCoverList = shownCovers;
            // The count rule is checked again because filtering can drop covers; for example, five
            // configured covers with three missing files leave two.
            if (mCoverList.Count == 0 || mCoverList.Count == 2)
            {
                YALog.AppLog.Instance.Error("●●●●表紙デザイン登録エラー");
                HasCoverData = false;
                return;
            }

            // 枚数が1枚だけであれば表示をそのままにしてボタンを隠す
            if (mCoverList.Count == 1)
            {
                YALog.AppLog.Instance.Trace("@@@@ データ数：1");
                Item_C0.Children.Add(mNewCoverList[0]);
                LeftButton.Visibility = Visibility.Collapsed;
                RightButton.Visibility = Visibility.Collapsed;
            }
            // 3枚以上の場合は最後の1枚を左側のコンテナに配置する
            else
            {
                YALog.AppLog.Instance.Trace("@@@@ データ数：3以上");
                // With three covers, for example, the left slot gets index 2, the centre index 0
                // and the right index 1, so the wrap-around is visible from the start.
                Item_L1.Children.Add(mNewCoverList.Last());
                Item_C0.Children.Add(mNewCoverList[0]);
                Item_R1.Children.Add(mNewCoverList[1]);
            }

            // Index bounds at which CheckRange and CheckRange2 wrap.
            mHeadPos = 0;
            mTailPos = mCoverList.Count - 1;
        }

        public override void PositiveActionHandler()
        {
            if (0 < mCoverList.Count)
            {
                // mPos_C0 indexes the narrowed list and is kept current by UpdateImageSource after
                // each slide.
                var item = mCoverList[mPos_C0];

                UserSettingsAccessor.Instance.UpdateCoverSelectPageData(item.CategoryId, item.CoverImageId);
                YALog.AppLog.Instance.Trace($"○○○○ TOP表紙選択を[{mPos_C0}] Category[{item.CategoryId}] CoverId[{item.CoverImageId}]で確定します。");
                FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "③", "アルバム作成", item.CategoryId + "_" + item.CoverImageId);
            }

            DialogResult = true;
            base.PositiveActionHandler();
        }

        public override void NegativeActionHandler()
        {
            YALog.AppLog.Instance.Trace("●●●● TOP表紙選択をキャンセルします");
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "①", "戻る");
            DialogResult = false;
            base.NegativeActionHandler();
        }

        /// <summary>
        /// 表示情報更新
        /// </summary>
        /// <param name="posL1"></param>
        /// <param name="posC0"></param>
        /// <param name="posR1"></param>
        private void UpdateImageSource(int posL1, int posC0, int posR1)
        {
            // Containers are emptied first because a control can sit in only one container, and
            // the new left, centre and right often reuse controls that are currently shown in
            // other slots.
            ClearItems();
            Item_L1.Children.Add(GetItem(posL1));
            Item_C0.Children.Add(GetItem(posC0));
            Item_R1.Children.Add(GetItem(posR1));
            // Stores the new centre for the next arrow click and for confirmation.
            mPos_C0 = posC0;
        }

        private void ClearItems()
        {
            Item_L2.Children.Clear();
            Item_L1.Children.Clear();
            Item_C0.Children.Clear();
            Item_R1.Children.Clear();
            Item_R2.Children.Clear();
        }

        private NewCoverDesignItemControl GetItem(int pos)
        {
            var name = $"Item_{pos}";
            // Returns null when no control has that name; names are unique because they come from
            // list indices.
            return this.mNewCoverList.SingleOrDefault((m) => m.Name.Equals(name));
        }

        /// <summary>
        /// 表示範囲控除(アニメーション時に利用)
        /// </summary>
        private void CheckRange()
        {
            // Takes the neighbours of the centre and wraps them at the ends: with five covers and
            // centre 0 this gives left 4 and right 1.
            mPos_L1 = mPos_C0 - 1;
            mPos_R1 = mPos_C0 + 1;

            if (mPos_L1 < mHeadPos)
                mPos_L1 = mTailPos;

            if (mTailPos < mPos_R1)
                mPos_R1 = mHeadPos;
        }

        /// <summary>
        /// 表示範囲控除(更新時に利用)
        /// </summary>
        private void CheckRange2(int pos)
        {
            // Applies the same wrap one step further out, around the neighbour that is about to
            // become the centre: for pos 4 with five covers, this gives left 3 and right 0.
            mPos_L2 = pos - 1;
            mPos_R2 = pos + 1;

            if (mPos_L2 < mHeadPos)
                mPos_L2 = mTailPos;

            if (mTailPos < mPos_R2)
                mPos_R2 = mHeadPos;
        }

        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks during a slide are ignored; the flag is cleared in the completion handler.
            if (IsPlaying)
                return;

            mLeftFlag = true;
            IsPlaying = true;

            CheckRange();
            // After this, mPos_L2 is the cover that becomes the new left neighbour; with five
            // covers and centre 0, L1 is 4 and L2 is 3.
            CheckRange2(mPos_L1);

            var newItem = GetItem(mPos_L2);
            // A new control copying the image and icon is staged instead of the original, because
            // with three covers the incoming cover is already on screen: at centre 0, L2 resolves
            // to 1, which sits in the right slot.
            var item = new NewCoverDesignItemControl
            {
                CoverImage = newItem.CoverImage,
                Icon       = newItem.Icon
            };

            Item_L2.Children.Add(item);

            // The left arrow runs the storyboard that moves Canvas.Left from 0 to +490, shifting
            // the row to the right.
            mSlideInAnimation.Begin(this.Target);
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsPlaying)
                return;

            mLeftFlag = false;
            IsPlaying = true;

            CheckRange();
            // Mirrors the left case: with five covers and centre 0, R1 is 1 and R2 is 2, and after
            // the slide the centre becomes 1.
            CheckRange2(mPos_R1);

            var newItem = GetItem(mPos_R2);
            var item = new NewCoverDesignItemControl
            {
                CoverImage = newItem.CoverImage,
                Icon       = newItem.Icon
            };

            Item_R2.Children.Add(item);

            // The right arrow moves Canvas.Left from 0 to -490.
            mSlideOutAnimation.Begin(this.Target);
        }

        private void SlideOutAnimation_Completed(object sender, EventArgs e)
        {
            // Both slide storyboards end here, and the direction flag picks how the slots rotate;
            // a left click from centre 0 of five covers refills the slots with 3, 4, 0.
            if (mLeftFlag)
                UpdateImageSource(mPos_L2, mPos_L1, mPos_C0);
            else
                UpdateImageSource(mPos_C0, mPos_R1, mPos_R2);

            // The zero-length storyboard puts Canvas.Left back to 0, so the refilled slots appear
            // at rest instead of at the offset the slide storyboard holds.
            mSlideStopAnimation.Begin(this.Target);
            IsPlaying = false;
        }

        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            // Storyboards are built once the control has loaded, and the arrow handlers expect
            // them to exist by then.
            var timeSpan = TimeSpan.FromSeconds(0.5);
            var duration = new Duration(timeSpan);
            // Distance in pixels that Canvas.Left travels in one slide.
            var size = 490; //display size
            var exponent = 4.0;

            //generate right storyboard
            mSlideInAnimation = new Storyboard();
            var inSlide = new DoubleAnimation
            {
                From = 0,
                To = size,

                Duration = duration,
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut,
                    Exponent = exponent
                }
            };

            Storyboard.SetTargetProperty(inSlide, new PropertyPath("(Canvas.Left)"));
            mSlideInAnimation.Children.Add(inSlide);
            // Completion of either slide goes to the same handler, which reads mLeftFlag to tell
            // the directions apart.
            mSlideInAnimation.Completed += SlideOutAnimation_Completed;

            //generate left storyboard
            mSlideOutAnimation = new Storyboard();
            var outSlide = new DoubleAnimation
            {
                From = 0,
                To = -size,

                Duration = duration,
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut,
                    Exponent = exponent
                }
            };

            Storyboard.SetTargetProperty(outSlide, new PropertyPath("(Canvas.Left)"));
            mSlideOutAnimation.Children.Add(outSlide);
            mSlideOutAnimation.Completed += SlideOutAnimation_Completed;

            //generate stop storyboard
            mSlideStopAnimation = new Storyboard();
            var stopSlide = new DoubleAnimation
            {
                From = 0,
                To = 0,
                Duration = new Duration(TimeSpan.FromMilliseconds(0))
            };

            Storyboard.SetTargetProperty(stopSlide, new PropertyPath("(Canvas.Left)"));
            mSlideStopAnimation.Children.Add(stopSlide);
        }
    }
}
