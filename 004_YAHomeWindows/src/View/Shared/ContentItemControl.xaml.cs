/*
 * Shows a clickable content image loaded from a URL. A click logs a tap for recommend or campaign
 * content and then opens RedirectUrl.
 */
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;
using System;
using System.Windows.Media.Imaging;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// TemplateContentItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ContentItemControl : UserControl
    {
        #region == Props ==
        /// <summary>
        /// Kept only as the identifying parameter of the tap log, because the loaded BitmapImage
        /// does not expose the source URL.
        /// </summary>
        private string ImageUrl;

        private YAContentType Type;

        private Log_ScreenId screenId;

        /// <summary>
        /// コンテンツ画像
        /// </summary>
        public static readonly DependencyProperty ContentImageProperty =
            DependencyProperty.Register("ContentImage", typeof(BitmapImage), typeof(ContentItemControl), new PropertyMetadata(null));

        public BitmapImage ContentImage {
            get { return (BitmapImage)GetValue(ContentImageProperty); }
            set { SetValue(ContentImageProperty, value); }
        }

        public string RedirectUrl { get; set; }
        
        #endregion

        #region == Constructors ==
        /// <summary>
        /// コンテンツ アイテムコントロール
        /// </summary>
        public ContentItemControl(string imageUrl, string redirectUrl, Log_ScreenId screenId, YAContentType type)
        {
            this.InitializeComponent();

            ContentImage = BitmapImageUtil.Create(imageUrl);
            RedirectUrl = redirectUrl;
            ImageUrl = imageUrl;
            this.screenId = screenId;
            Type = type;
        }
        #endregion

        #region == Event Controller ==
        /// <summary>
        /// 項目ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContentItem_Click(object sender, RoutedEventArgs e)
        {
            // Only Recommend and Campaign send a tap log; any other content type navigates without
            // logging.
            switch (Type)
            {
                case YAContentType.Recommend:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑨", "お勧め欄", ImageUrl);
                    break;
                case YAContentType.Campaign:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑩", "キャンペーン欄", ImageUrl);
                    break;
            }
            // Runs for every content type after the optional log, so a click always opens the
            // redirect URL.
            ProcessUtil.Navigate(RedirectUrl);
        }
        #endregion
    }
}
