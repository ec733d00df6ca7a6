/*
 * Page header with "back to top" and "back" buttons whose captions are bindable properties with
 * Japanese defaults. The button clicks are re-raised as TopPageClick and BackClick, so the hosting
 * page decides what navigation happens.
 */
using System.Windows;
using System.Windows.Controls;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// HeaderXamlControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PageHeaderControl : UserControl
    {
        #region == Propeties ==
        /// <summary>
        /// TOPに戻るテキスト
        /// </summary>
        public static readonly DependencyProperty TopPageTextProperty =
            DependencyProperty.Register("TopPageText", typeof(string), typeof(PageHeaderControl), new PropertyMetadata(@"TOPに戻る"));

        public string TopPageText {
            get { return (string)GetValue(TopPageTextProperty); }
            set { SetValue(TopPageTextProperty, value); }
        }

        #region == Click処理 ==
        /// <summary>
        /// Topページクリックイベント
        /// </summary>
        public event RoutedEventHandler TopPageClick;

        /// <summary>
        /// Forwards the original event arguments but with the header itself as sender; it does
        /// nothing when no handler is attached.
        /// </summary>
        private void TopPageButton_Click(object sender, RoutedEventArgs e)
        {
            TopPageClick?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// 戻るテキスト
        /// </summary>
        public static readonly DependencyProperty BackTextProperty =
            DependencyProperty.Register("BackText", typeof(string), typeof(PageHeaderControl), new PropertyMetadata(@"戻る"));

        public string BackText {
            get { return (string)GetValue(BackTextProperty); }
            set { SetValue(BackTextProperty, value); }
        }

        #region == Click処理 ==
        /// <summary>
        /// 戻るボタンクリックイベント
        /// </summary>
        public event RoutedEventHandler BackClick;

        /// <summary>
        /// Same forwarding as the top button, through its own event, so a page can handle the two
        /// buttons separately.
        /// </summary>
        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            BackClick?.Invoke(this, e);
        }
        #endregion

        #endregion

        #region == Constructors ==
        public PageHeaderControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
