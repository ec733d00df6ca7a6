/*
 * Shows the current page as a row of disabled radio buttons inside PageList, one per page, named
 * Page_0, Page_1 and so on by index. AddPage and RemovePage grow and shrink the row at its end,
 * and the row is visible only while it holds at least PageNumMin buttons. CurrentPageNam tracks
 * the checked button. SelectPage changes it only when a button with the requested name exists.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// PageIndicatorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PageIndicatorControl : UserControl
    {
        public int PageNumMin { get { return 2; } }

        public int PageNum { get { return this.PageList.Children.Count; } }

        public int CurrentPageNam { get; private set; }

        public PageIndicatorControl()
        {
            this.InitializeComponent();
            // No buttons exist yet, so selecting Page_0 here only logs a trace and leaves
            // CurrentPageNam at 0.
            this.InitializeControl();
        }

        public void InitializeControl()
        {
            this.CurrentPageNam = 0;
            this.SelectPage(this.CurrentPageNam);
        }

        public void AddPage()
        {
            try
            {
                // The new button's index equals the count before it is added, which keeps names
                // contiguous; if a button already has that name, nothing is added.
                string pageName = $"Page_{this.PageNum}";
                var page = this.PageList.FindName(pageName) as RadioButton;
                if (page == null)
                {
                    page = new RadioButton();
                    // Disabled so the dots only show position and cannot be clicked.
                    page.IsEnabled = false;

                    this.PageList.RegisterName(pageName, page);
                    this.PageList.Children.Add(page);

                    if (this.PageNumMin <= this.PageNum)
                    {
                        this.PageList.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
        }

        public void RemovePage()
        {
            try
            {
                if (this.PageNum == 0)
                {
                    return;
                }

                // Only the highest-numbered button is removed, which matches the last-to-first
                // order of BookshelfPageControl.ClearPage.
                string pageName = $"Page_{this.PageNum - 1}";
                var page = this.PageList.FindName(pageName) as RadioButton;
                if (page != null)
                {
                    this.PageList.UnregisterName(pageName);
                    this.PageList.Children.Remove(page);

                    if (this.PageNum < this.PageNumMin)
                    {
                        this.PageList.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
        }

        public void MovePrevPage()
        {
            this.SelectPage(this.CurrentPageNam - 1);
        }

        public void MoveNextPage()
        {
            this.SelectPage(this.CurrentPageNam + 1);
        }

        private void SelectPage(int pageNum)
        {
            string pageName = $"Page_{pageNum}";

            var page = this.PageList.FindName(pageName) as RadioButton;
            if (page != null)
            {
                // Radio buttons under the same parent are mutually exclusive, so checking this one
                // unchecks the previous dot.
                page.IsChecked = true;
                this.CurrentPageNam = pageNum;
            }
            else
            {
                YALog.AppLog.Instance.Trace($"PageNum:{pageNum}は見つかりません");
            }
        }
    }
}
