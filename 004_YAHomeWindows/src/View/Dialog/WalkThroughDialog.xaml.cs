/*
 * Steps through a horizontal strip of walkthrough images by animating the strip's Canvas.Left one
 * image width at a time. InitializeDialog picks the image list, loads each image into its numbered
 * slot, sets the index bounds and adds one indicator page per image. Each arrow click then moves
 * the index, updates arrow visibility through CheckRange and starts a fresh storyboard, while
 * isPlaying blocks further clicks until that storyboard completes.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using Control = System.Windows.Controls.Control;
using UserControl = System.Windows.Controls.UserControl;

namespace YAHomeWindows.View.Dialog
{
    /// <summary>
    /// WalkThroutDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WalkThroughDialog : DialogBase
    {
        #region private const field

        /// <summary> 画像の幅 </summary>
        private const int WALKTHROUGH_IMAGE_WIDTH = 1008;

        /// <summary>
        /// Height passed to BitmapImageUtil.Create when each image is loaded.
        /// </summary>
        private const int WALKTHROUGH_IMAGE_HEIGHT = 567;

        #endregion

        #region private field

        /// <summary> 基準位置 </summary>
        private int mCurrentPos;

        /// <summary> 最小値 </summary>
        private int mHeadPos;

        /// <summary> 最大値 </summary>
        private int mTailPos = 4;

        /// <summary> アニメーション中を表す </summary>
        private bool isPlaying;

        /// <summary>
        /// Image file numbers; the second list leaves out image 2 and is selected in
        /// InitializeDialog by retailer id.
        /// </summary>
        private readonly int[] WALKTHROUGH_IMAGE_LIST = new[] {1, 2, 3, 4, 5};
        private readonly int[] WALKTHROUGH_IMAGE_LIST_VELBEBEX = new[] {1, 3, 4, 5};

        private Log_ScreenId screenId = Log_ScreenId.WalkThrought;

        #endregion

        public WalkThroughDialog(ButtonType buttonType = ButtonType.CustomText)
            : base(buttonType)
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        public void InitializeDialog()
        {
            // Retailer id 9 selects the four-image list, and every other id uses all five.
            var imageList = RetailerInfoDataAccessor.Instance.RetailerId == 9 ? WALKTHROUGH_IMAGE_LIST_VELBEBEX : WALKTHROUGH_IMAGE_LIST;
            try
            {
                // Slot n (counting from 1) gets file imageList[n-1]; with the four-image list,
                // slots 1 to 4 get files 1, 3, 4 and 5, and slot 5 is left untouched.
                for (var n = 1; n <= imageList.Length; n++)
                {
                    var path = string.Format("pack://siteoforigin:,,,/Resources/common/img/walkthrough/{0}.jpg", imageList[n - 1]);
                    (this.Target.FindName(string.Format("Item_{0}", n)) as System.Windows.Controls.Image).Source = BitmapImageUtil.Create(path, WALKTHROUGH_IMAGE_HEIGHT);
                    (this.Target.FindName(string.Format("ItemArea_{0}", n)) as System.Windows.Controls.Grid).Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }

            // Runs even if loading throws partway; the tail index follows the chosen list, so it
            // is 3 or 4.
            mCurrentPos = 0;
            mHeadPos = 0;
            mTailPos = imageList.Length - 1;
            // The strip starts on the first image, so there is nothing to the left.
            LeftButton.Visibility = Visibility.Hidden;

            // インジケーターの初期化
            for (int i = mHeadPos; i <= mTailPos; i++)
                Indicator.AddPage();
            Indicator.InitializeControl();
        }


        /// <summary>
        /// 表示範囲控除
        /// </summary>
        private void CheckRange()
        {
            // Clamps the index into the range from head to tail and hides whichever arrow would
            // step past an end, showing it again once the index moves away.
            if (mCurrentPos <= mHeadPos)
            {
                mCurrentPos = mHeadPos;
                LeftButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                LeftButton.Visibility = Visibility.Visible;
            }

            if (mTailPos <= mCurrentPos)
            {
                mCurrentPos = mTailPos;
                RightButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                RightButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// アニメーション生成
        /// </summary>
        /// <param name="fromX"></param>
        /// <param name="toX"></param>
        /// <returns></returns>
        private Storyboard CerateStoryboard(int fromX, int toX)
        {
            // A new storyboard is built on each click, and its completion clears isPlaying.
            var storyboard = new Storyboard();

            var slideX = new DoubleAnimation
            {
                From = fromX,
                To = toX,
                Duration = new Duration(TimeSpan.FromSeconds(0.5)),
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut,
                    Exponent = 5
                }
            };

            Storyboard.SetTargetProperty(slideX, new PropertyPath("(Canvas.Left)"));
            storyboard.Children.Add(slideX);

            storyboard.Completed += Animation_Completed;
            return storyboard;
        }


        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (isPlaying)
            {
                YALog.AppLog.Instance.Trace("@@@@ 再生中...", 133, "LeftButton_Click", "D:\\Jenkins2\\workspace\\YearAlbum_Windows\\YAHomeWindows\\YAHomeWindows\\View\\Dialog\\WalkThroughDialog.xaml.cs");
                return;
            }
            isPlaying = true;
            // The index drops before the offsets are computed: moving from image 2 to image 1
            // gives before -2016 and after -1008.
            this.mCurrentPos--;
            CheckRange();

            var before = -((mCurrentPos + 1) * WALKTHROUGH_IMAGE_WIDTH);
            var after = -(mCurrentPos * WALKTHROUGH_IMAGE_WIDTH);
            var storyboard = CerateStoryboard(before, after);
            storyboard.Begin(this.Target);
            Indicator.MovePrevPage();
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            if (isPlaying)
            {
                YALog.AppLog.Instance.Trace("@@@@ 再生中...", 157, "RightButton_Click", "D:\\Jenkins2\\workspace\\YearAlbum_Windows\\YAHomeWindows\\YAHomeWindows\\View\\Dialog\\WalkThroughDialog.xaml.cs");
                return;
            }
            isPlaying = true;
            // Moving from image 0 to image 1 gives before 0 and after -1008.
            mCurrentPos++;
            CheckRange();

            var before = -((mCurrentPos - 1) * WALKTHROUGH_IMAGE_WIDTH);
            var after = -(mCurrentPos * WALKTHROUGH_IMAGE_WIDTH);
            var storyboard = CerateStoryboard(before, after);
            storyboard.Begin(this.Target);
            Indicator.MoveNextPage();
        }

        void Animation_Completed(object sender, EventArgs e)
        {
            // Lets the arrow handlers accept clicks again.
            isPlaying = false;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Logs the tap and then hides the dialog.
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "②", "TOP画面遷移ボタン");
            HideDialog();
        }
    }
}
