/*
 * Frames a content area with a bindable title and subtitle. Both show placeholder Japanese text
 * until they are set, and the host can hide the title strip through TitleAreaHidden.
 */
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for ContentAreaControl.xaml
    /// </summary>
    public partial class ContentAreaControl : UserControl
    {
        /// <summary>
        /// Title and SubTitle are dependency properties so the XAML can bind to them. Their
        /// defaults appear only while nothing else supplies a value.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ContentAreaControl), new PropertyMetadata("タイトル"));

        public static readonly DependencyProperty SubTitleProperty =
            DependencyProperty.Register("SubTitle", typeof(string), typeof(ContentAreaControl), new PropertyMetadata("サブタイトル"));

        //エリアタイトル
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        //サブタイトル
        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        bool mTitleAreaHidden;
        public bool TitleAreaHidden
        {
            get { return mTitleAreaHidden; }
            set {
                mTitleAreaHidden = value;
                // Setting true hides ContentTitleArea. Setting false only records the value and
                // does not make the area visible again.
                if (mTitleAreaHidden)
                {
                    ContentTitleArea.Visibility = Visibility.Hidden;
                }
            }
        }

        public ContentAreaControl()
        {
            InitializeComponent();
        }
    }
}
