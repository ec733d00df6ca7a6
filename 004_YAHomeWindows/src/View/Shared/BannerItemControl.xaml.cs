/*
 * A single rotation-banner tile whose shown image follows its BannerItem. Assigning BannerItem
 * fires a change callback that copies the item's Image into the bindable BannerImage. A click
 * inside the tile is raised again as this control's own Click event, so a parent list can read
 * which banner was pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using YAHomeWindows.Model;

namespace YAHomeWindows.View.Shared
{
    public partial class BannerItemControl : UserControl
    {
        /// <summary>バナー画像プロパティー</summary>
        public static readonly DependencyProperty BannerImageProperty =
            DependencyProperty.Register("BannerImage", typeof(BitmapImage), typeof(BannerItemControl), new PropertyMetadata(null));

        /// <summary>バナー情報プロパティー</summary>
        public static readonly DependencyProperty BannerItemProperty =
             DependencyProperty.Register("BannerItem", typeof(BannerItem), typeof(BannerItemControl), new PropertyMetadata(new BannerItem(), new PropertyChangedCallback(BannerChanged)));

        /// <summary>バナー画像</summary>
        public BitmapImage BannerImage
        {
            get { return (BitmapImage)GetValue(BannerImageProperty); }
            set { SetValue(BannerImageProperty, value); }
        }

        /// <summary>バナー情報</summary>
        public BannerItem BannerItem
        {
            get { return (BannerItem)GetValue(BannerItemProperty); }
            // Setting this runs BannerChanged. A null value fails its type test and leaves
            // BannerImage as it was. The registered default never fires the callback, so
            // BannerImage stays null until a value is assigned.
            set { SetValue(BannerItemProperty, value); }
        }

        /// <summary>
        /// バナー情報変更時にバナー画像を変更する
        /// </summary>
        /// <param name="d">対象コントロール</param>
        /// <param name="e">イベントデータ</param>
        private static void BannerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // バナー情報を取得
            if (d is BannerItemControl item)
            {
                // バナー情報詰め替え
                if (e.NewValue is BannerItem bannerItem)
                {
                    // 差し替え
                    item.BannerImage = bannerItem.Image;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BannerItemControl()
        {
            InitializeComponent();
        }

        /// <summary>クリックイベント</summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// クリック時
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            // The control itself is passed as sender so handlers can cast it and read BannerItem,
            // while the original event data is forwarded unchanged.
            Click?.Invoke(this, e);
        }
    }
}
