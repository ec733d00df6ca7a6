/*
 * Pages through a horizontal strip of BookshelfPageItemControl pages by sliding the Target panel's
 * Canvas.Left one page width at a time. A PageIndicatorControl and the left and right buttons are
 * kept in step with the current page. CreatePage appends pages under the names Page_n, and
 * ClearPage removes them and resets through InitializeControl. Each click moves mCurrentPos,
 * clamps it in CheckRange and starts an eased storyboard. IsPlaying blocks further clicks until
 * that storyboard's Completed handler clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// BookshelfPageControl.xaml の相互作用ロジック
    /// </summary>
    public partial class BookshelfPageControl : UserControl
    {
        /// <summary>
        /// Zero-based index of the page now shown; once a slide ends, Target sits at Canvas.Left
        /// -(mCurrentPos * PageWidth).
        /// </summary>
        private int mCurrentPos;
        private const int PAGE_WIDTH_L = 1186;
        private const int PAGE_WIDTH_M = 1020;

        public int HeadPos { get { return 0; } }
        public int TailPos { get { return this.PageCount - 1; } }
        
        public int PageCount { get; private set; }
        /// <summary>
        /// Read when each page is created and on every slide, so SetLargeMode must run before
        /// CreatePage for page widths and slide steps to agree.
        /// </summary>
        public int PageWidth { get { return IsLarge ? PAGE_WIDTH_L : PAGE_WIDTH_M; } }
        public bool IsPlaying { get; private set; }
        public bool IsLarge { get; private set; }
        
        public BookshelfPageControl()
        {
            this.InitializeComponent();
        }

        public void InitializeControl()
        {
            this.mCurrentPos = 0;
            this.PageCount = 0;

            this.LeftButton.Visibility = Visibility.Hidden;
            this.RightButton.Visibility = Visibility.Hidden;

            // A move from 0 to 0 snaps Target back to the first page.
            this.CerateStoryboard(0, 0)
                .Begin(this.Target);
        }

        public void SetLargeMode()
        {
            this.IsLarge = true;
            this.SecondPartition.Visibility = Visibility.Visible;
            this.FirstPartition.Margin = new Thickness(0, 0, 0, 50);
            this.LeftButton.Height = 157;
            this.LeftButton.Margin = new Thickness(0, 0, 0, 100);
            this.RightButton.Height = 157;
            this.RightButton.Margin = new Thickness(0, 0, 0, 100);
            this.Indicator.Height = 50;
        }

        public BookshelfPageItemControl CreatePage()
        {
            YALog.AppLog.Instance.Trace("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");

            var pageControl = new BookshelfPageItemControl();
            pageControl.Width = this.PageWidth;

            // 名前を作成
            var pageControlName = $"Page_{this.PageCount}";

            // A page name is reused for each index, so a leftover registration under this name is
            // dropped before registering it again.
            if (this.FindName(pageControlName) != null)
            {
                this.Target.UnregisterName(pageControlName);
            }

            this.Target.RegisterName(pageControlName, pageControl);
            this.Target.Children.Add(pageControl);

            this.Indicator.AddPage();
            this.PageCount++;

            // Only from the second page on is there anywhere to slide, so the right button appears
            // and the indicator reselects its first dot.
            if (1 < this.PageCount)
            {
                this.RightButton.Visibility = Visibility.Visible;
                this.Indicator.InitializeControl();
            }

            return pageControl;
        }

        public void ClearPage()
        {
            YALog.AppLog.Instance.Trace("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");

            // Walks from the highest index down so each indicator RemovePage drops the dot for the
            // page being removed; an index with no page under its name is skipped and PageCount
            // stays as it was.
            for (int i = this.PageCount - 1; 0 <= i; i--)
            {
                string pageControlName = $"Page_{i}";

                var pageControl = this.Target.FindName(pageControlName) as BookshelfPageItemControl;
                if (pageControl != null)
                {
                    this.Target.UnregisterName(pageControlName);
                    this.Target.Children.Remove(pageControl);
                    this.Indicator.RemovePage();
                    this.PageCount--;
                }
            }

            this.InitializeControl();
        }

        /// <summary>
        /// Clamps mCurrentPos to HeadPos..TailPos and hides any button that points past an end. The
        /// tail check runs last, so with one page (TailPos 0) both buttons end up hidden.
        /// </summary>
        private void CheckRange()
        {
            if (this.mCurrentPos <= this.HeadPos)
            {
                this.mCurrentPos = this.HeadPos;
                this.LeftButton.Visibility = Visibility.Hidden;
            }
            else
            {
                this.LeftButton.Visibility = Visibility.Visible;
            }

            if (this.TailPos <= this.mCurrentPos)
            {
                this.mCurrentPos = this.TailPos;

                this.RightButton.Visibility = Visibility.Hidden;
            }
            else
            {
                this.RightButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds a 0.5-second ease-in-out slide of Canvas.Left from fromX to toX; the caller
        /// starts it on Target, and its completion clears IsPlaying.
        /// </summary>
        private Storyboard CerateStoryboard(int fromX, int toX)
        {                       
            var storyboard = new Storyboard();

            var animation = new DoubleAnimation()
            {
                From = fromX,
                To = toX,
                Duration = TimeSpan.FromSeconds(0.5),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseInOut,
                    Exponent = 5,
                }
            };

            Storyboard.SetTargetProperty(animation, new PropertyPath("(Canvas.Left)"));
            storyboard.Children.Add(animation);
            storyboard.Completed += Animation_Completed;

            return storyboard;
        }

        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsPlaying)
            {
                YALog.AppLog.Instance.Trace("@@@@ 再生中...");
                return;
            }
            this.IsPlaying = true;

            this.mCurrentPos--;
            this.CheckRange();

            int width = this.PageWidth;
            // With width 1020 and mCurrentPos now 1, the slide runs from -2040 to -1020, moving
            // the strip one page right.
            int fromX = -((this.mCurrentPos + 1) * width);
            int toX = -((this.mCurrentPos) * width);

            this.CerateStoryboard(fromX, toX)
                .Begin(this.Target);

            this.Indicator.MovePrevPage();
        }

        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            if(this.IsPlaying)
            {
                YALog.AppLog.Instance.Trace("@@@@ 再生中...");
                return;
            }
            this.IsPlaying = true;

            this.mCurrentPos++;
            this.CheckRange();

            int width = this.PageWidth;
            // With width 1020 and mCurrentPos now 2, fromX is -1020 and toX is -2040, moving the
            // strip one page left.
            int fromX = -((this.mCurrentPos - 1) * width);
            int toX = -((this.mCurrentPos ) * width);

            this.CerateStoryboard(fromX, toX)
                .Begin(this.Target);

            this.Indicator.MoveNextPage();
        }

        private void Animation_Completed(object sender, EventArgs e)
        {
            this.IsPlaying = false;
        }
    }
}
