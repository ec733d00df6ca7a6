/*
 * Displays one photo tile for the `ThumbnailItem` passed to the constructor. `ThumbnailLoading`
 * uses the thumbnail file when it exists and otherwise the original image. The bitmap is built
 * later on the control's dispatcher at `Input` priority. Once it is ready, the loading ring is
 * hidden and the bitmap is assigned to `ThumbnailImage`. Clicks on the tile and on its zoom button
 * are re-raised as `Click` and `ZoomClick`.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for ThumbnailItemControl.xaml
    /// </summary>
    public partial class ThumbnailItemControl : UserControl
    {
        /// <summary>
        /// 選択された写真の属性
        /// </summary>
        public ThumbnailItem SelectedPhoto { get; private set; }

        /// <summary>
        /// サムネイル画像表示用BitmapImageデータ
        /// </summary>
        public BitmapImage ThumbnailImage
        {
            get { return (BitmapImage)GetValue(ThumbnailImageProperty); }
            set { SetValue(ThumbnailImageProperty, value); }
        }

        public static readonly DependencyProperty ThumbnailImageProperty =
            DependencyProperty.Register(nameof(ThumbnailImage), typeof(BitmapImage),
                typeof(ThumbnailItemControl), new PropertyMetadata(null));

        /// <summary>
        /// 写真選択イベントハンドラー
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// 写真ズームイベントハンドラー
        /// </summary>
        public event RoutedEventHandler ZoomClick;

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="thumbnail">サムネイル要素</param>
        public ThumbnailItemControl(ThumbnailItem thumbnail)
        {
            InitializeComponent();
            SelectedPhoto = thumbnail;
        }

        /// <summary>
        /// サムネイルを読み込む。
        /// </summary>
        /// <returns>処理結果</returns>
        public DispatcherOperation ThumbnailLoading()
        {
            string targetFilePath = SelectedPhoto.ThumbnailImagePath;
            string originalImagePath = SelectedPhoto.OriginalImagePath;
            // Orientation checking is turned on only when the original image is used instead of
            // the thumbnail file.
            bool isOrientationCheck = false;

            // The existence check runs on the calling thread; only the decoding is queued.
            if (!File.Exists(targetFilePath))
            {
                targetFilePath = originalImagePath;
                isOrientationCheck = true;
            }

            // `BeginInvoke` returns at once, so callers can track or wait on the returned
            // `DispatcherOperation` until the image is set.
            return this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The control's `Height` is used as the size, so it must be a real number.
                // `Convert.ToInt32` throws on `NaN`, the value of a `Height` that was never set.
                BitmapImage bitmap = Utility.BitmapImageUtil.Create(targetFilePath, Convert.ToInt32(this.Height), isOrientationCheck);

                // ローディング中のアイコンを非表示
                this.ProgressRing.Visibility = Visibility.Collapsed;

                this.ThumbnailImage = bitmap;
            }
            ), DispatcherPriority.Input, null);
        }

        /// <summary>
        /// 写真選択時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }

        /// <summary>
        /// ズームボタンのクリック時処理
        /// </summary>
        /// <param name="sender">発生元</param>
        /// <param name="e">イベントデータ</param>
        private void ZoomButton_Click(object sender, RoutedEventArgs e)
        {
            ZoomClick?.Invoke(this, e);
            // Marks the routed event handled so handlers further up the element tree don't also
            // process the zoom click.
            e.Handled = true;
        }
    }
}
