/*
 * Shows one album entry as a thumbnail with two captions, for either saved editing data or a past
 * purchase. The constructor first wires click handlers according to the album type it is given,
 * then fills the bindable properties according to the runtime type of the data object. Saved-data
 * entries show remaining storage days, a warning icon near expiry, and a share icon, and they
 * offer edit, copy, share and delete through a balloon tip shown on hover. Purchase entries
 * instead react to a click on the whole item with a reorder. Every button sends a tap log tagged
 * with screenId, and a successful edit or delete raises Updated so the owner can refresh its list.
 */
using YAHomeWindows.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using YAHomeWindows.Accessor;
using YAHomeWindows.Controller;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Utility;
using YAHomeWindows.Helper;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System;
using YALog;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// TemplateItemControl.xaml の相互作用ロジック
    /// </summary>
    public partial class AlbumItemControl : UserControl
    {
        #region == Delegates ==
        /// <summary>
        /// Raised only after a successful edit restore or delete, and always with
        /// AlbumType.SaveData, so subscribers learn which album list changed.
        /// </summary>
        public delegate void UpdatedEventHandler(AlbumType albumType);
        public event UpdatedEventHandler Updated;
        #endregion

        #region == Fields ==
        /// <summary>
        /// The object given to the constructor, kept so every click handler passes the same
        /// instance to AlbumController and reads its ids for the tap log.
        /// </summary>
        private BookDataBase mBookData;

        /// <summary>
        /// Copied from SaveData or PurchaseData in the constructor; for any other data type it
        /// stays 0.
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public static readonly DependencyProperty ThumbnailImageProperty =
            DependencyProperty.Register("ThumbnailImage", typeof(BitmapImage), typeof(AlbumItemControl), new PropertyMetadata(null));

        /// <summary>
        /// Backed by ThumbnailImageProperty so XAML bindings see changes; it is null until the
        /// constructor loads the thumbnail URL.
        /// </summary>
        public BitmapImage ThumbnailImage {
            get { return (BitmapImage)GetValue(ThumbnailImageProperty); }
            set { SetValue(ThumbnailImageProperty, value); }
        }

        /// <summary>
        /// 1列目のキャプション
        /// </summary>
        public static readonly DependencyProperty FirstCaptionProperty =
            DependencyProperty.Register("FirstCaption", typeof(string), typeof(AlbumItemControl), new PropertyMetadata(@"1番目キャプション"));

        public string FirstCaption {
            get { return (string)GetValue(FirstCaptionProperty); }
            set { SetValue(FirstCaptionProperty, value); }
        }

        /// <summary>
        /// 2列目のキャプション
        /// </summary>
        public static readonly DependencyProperty SecondCaptionProperty =
            DependencyProperty.Register("SecondCaption", typeof(string), typeof(AlbumItemControl), new PropertyMetadata(@"2番目キャプション"));

        public string SecondCaption {
            get { return (string)GetValue(SecondCaptionProperty); }
            set { SetValue(SecondCaptionProperty, value); }
        }

        /// <summary>
        /// あと何日
        /// </summary>
        public static readonly DependencyProperty ExpireDaysProperty =
            DependencyProperty.Register("ExpireDays", typeof(string), typeof(AlbumItemControl), new PropertyMetadata(@"XX"));

        /// <summary>
        /// Holds the day count returned by CheckExpireDate as text; only saved data sets it, so
        /// purchase entries keep the "XX" default.
        /// </summary>
        public string ExpireDays {
            get { return (string)GetValue(ExpireDaysProperty); }
            set { SetValue(ExpireDaysProperty, value); }
        }

        #endregion

        #region == Params ==
        /// <summary>
        /// Passed to every tap log sent from this control and never changed, so all taps are logged
        /// against the Top screen.
        /// </summary>
        Log_ScreenId screenId = Log_ScreenId.Top;
        #endregion

        #region == Constructors ==
        /// <summary>
        /// アイテムコントロール
        /// </summary>
        public AlbumItemControl(AlbumType itemType, BookDataBase bookData, bool isLarge = false)
        {
            this.InitializeComponent();

            // Must follow InitializeComponent because it touches BalloonTip and ItemButton, which
            // the XAML creates.
            InitializeControl(itemType);

            if (isLarge)
            {
                // Large items differ only in their outer margin; the content size is unchanged.
                this.Margin = new Thickness(25, 20, 25, 50);
            }

            mBookData = bookData;

            // Pattern matching on the runtime type; a BookDataBase of any other type leaves ItemId
            // at 0 and every caption and image at its default.
            if (bookData is SaveData saveData)
            {
                ItemId = saveData.ItemId;
                FirstCaption = saveData.GetFirstCaption();
                SecondCaption = saveData.GetSecondCaption();
                ThumbnailImage = BitmapImageUtil.Create(saveData.ThumbnailUrl);
                // CheckExpireDate also colours and shows the expiry icon as a side effect; for
                // example, 3 remaining days becomes the text "3".
                ExpireDays = CheckExpireDate(saveData).ToString();
                SetPaperSize(saveData);

                #region 共有可能であれば
                if (saveData.Share)
                {
                    ShareIcon.Visibility = Visibility.Visible;

                    AppLog.Instance.Trace($"SaveID[{saveData.SaveId}]は共有されています。");
                }
                #endregion
            }
            else if (bookData is PurchaseData purchaseData)
            {
                ItemId = purchaseData.ItemId;
                // "yyyy.M.d" does not pad the month or day, so single-digit values are shown as
                // one digit.
                FirstCaption = purchaseData.EditDate.ToString("yyyy.M.d");
                SecondCaption = purchaseData.Title;
                ThumbnailImage = BitmapImageUtil.Create(purchaseData.ThumbnailUrl);
                SetPaperSize(purchaseData);
                
                // The cover centre part is made visible only for purchase entries; saved-data
                // entries keep the visibility set in XAML.
                this.CoverCenterPart.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region == Logic ==
        /// <summary>
        /// Only A5 changes the layout, shrinking the thumbnail area to 86 by 120; A4 and any other
        /// type keep the XAML size. The expiry date is read here only for the trace log.
        /// </summary>
        private void SetPaperSize(BookDataBase saveData)
        {
            DateTime expireDate = saveData.GetExpireDate();

            AppLog.Instance.Trace(expireDate.ToString());

            PaperSizeType paperSizeType = saveData.GetPaperSizeType();
            switch (paperSizeType)
            {
                case PaperSizeType.A4:
                default:
                    break;
                case PaperSizeType.A5:
                    ThumbnailImageArea.Width = 86;
                    ThumbnailImageArea.Height = 120;
                    break;
            }
        }

        /// <summary>
        /// 有効期限チェック
        /// </summary>
        /// <param name="saveData"></param>
        /// <returns>残り日数</returns>
        private int CheckExpireDate(SaveData saveData)
        {
            // DateTimeHelper classifies the expiry date and writes the day count to remainingDays.
            // Notice and Caution fill the icon area with the matching application resource colour,
            // which must be stored as a Color for the cast to work, and show the icon. Every other
            // type leaves the icon untouched, and the count is returned in all cases.
            DateTime expireDate = saveData.GetExpireDate();

            AppLog.Instance.Trace(expireDate.ToString());

            int remainingDays; // 残り日数
            var dateType = DateTimeHelper.CheckExpireDateType(expireDate, out remainingDays);
            switch (dateType)
            {
                case ExpireDateType.Notice:
                    {
                        var color = ((Color)Application.Current.Resources["Color_SaveData_Notice"]);
                        this.ExpireDateIconArea.Background = new SolidColorBrush(color);
                        this.ExpireDateIcon.Visibility = Visibility.Visible;
                    }
                    break;
                case ExpireDateType.Caution:
                    {
                        var color = ((Color)Application.Current.Resources["Color_SaveData_Caution"]);
                        this.ExpireDateIconArea.Background = new SolidColorBrush(color);
                        this.ExpireDateIcon.Visibility = Visibility.Visible;
                    }
                    break;

                default:
                    //  のこり日数を返却するだけ
                    AppLog.Instance.Trace(string.Format("保存期限は、あと[{0}]日です", remainingDays));
                    break;
            }

            return remainingDays;
        }

        /// <summary>
        /// 画面の初期化
        /// </summary>
        private void InitializeControl(AlbumType itemType)
        {
            // Saved data enables the balloon tip and subscribes its four buttons. Purchase data
            // disables the balloon, so the hover handlers ignore it, and makes the whole item
            // clickable with a hand cursor. Any other type wires nothing, which leaves the item
            // inert.
            switch (itemType)
            {
                case AlbumType.SaveData:
                    BalloonTip.IsEnabled = true;
                    BalloonTip.EditButtonClick += new RoutedEventHandler(this.EditButton_Click);
                    BalloonTip.CopyButtonClick += new RoutedEventHandler(this.CopyButton_Click);
                    BalloonTip.ShareButtonClick += new RoutedEventHandler(this.ShareButtonClick);
                    BalloonTip.DeleteButtonClick += new RoutedEventHandler(this.DeleteButton_Click);
                    break;

                case AlbumType.PurchaseData:
                    BalloonTip.IsEnabled = false;
                    ItemButton.Click += new RoutedEventHandler(this.ItemButton_Click);
                    ItemButton.Cursor = Cursors.Hand;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 編集ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start(">>>> 編集ボタン押下");

            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-4", "編集ボタン", mBookData.SaveId);

            // The Action wraps an async lambda, so Invoke returns at the first await and the click
            // handler ends before the restore completes.
            this.Dispatcher.Invoke(new Action(async () =>
            {
                // Listeners are notified only when WebRestoreAsync reports true, so a failed or
                // cancelled restore triggers no refresh.
                if (await AlbumController.Instance.WebRestoreAsync(mBookData))
                {
                    Updated?.Invoke(AlbumType.SaveData);
                }
            }));
        }

        /// <summary>
        /// コピーして編集ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start(">>>> コピーボタン押下");

            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-5", "コピーして編集ボタン", mBookData.SaveId);

            this.Dispatcher.Invoke(new Action(async () =>
            {
                // The copy result is not checked and Updated is not raised, so the list is not
                // refreshed from here.
                await AlbumController.Instance.CopyAsync(mBookData);
            }));
        }

        /// <summary>
        /// シェアするボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShareButtonClick(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start(">>>> シェアボタン押下");

            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-6", "スマホで編集ボタン", mBookData.SaveId);

            this.Dispatcher.Invoke(new Action(async () =>
            {
                // As with copy, the share outcome is not checked and the owner is not notified.
                await AlbumController.Instance.ShareAsync(mBookData);
            }));
        }

        /// <summary>
        /// 削除ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start(">>>> 削除ボタン押下");

            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-7", "削除ボタン", mBookData.SaveId);

            this.Dispatcher.Invoke(new Action(async () =>
            {
                // Updated fires only when DeleteAsync returns true, so the owner can drop the
                // entry from its list.
                if (await AlbumController.Instance.DeleteAsync(mBookData))
                {
                    Updated?.Invoke(AlbumType.SaveData);
                }
            }));
        }

        /// <summary>
        /// アイテムボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemButton_Click(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Start(">>>> アイテムボタン押下");
            
            // The cast relies on this handler being wired only for PurchaseData items; the order
            // id, not SaveId, identifies the tap in the log.
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑰-3", "注文一覧", (mBookData as PurchaseData).OrderId);

            this.Dispatcher.Invoke(new Action(async () =>
            {
                AppLog.Instance.Trace(">>>> 再注文ターゲットは【編集データ】です。BookId[" + mBookData.BookId + "]");

                await AlbumController.Instance.ReorderAsync(mBookData as PurchaseData);
            }));
        }

        /// <summary>
        /// The enter and leave handlers act only while the balloon is enabled, so only saved-data
        /// items show the balloon on hover.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (BalloonTip.IsEnabled)
            {
                BalloonTip.Visibility = Visibility.Visible;
            }
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (BalloonTip.IsEnabled)
            {
                BalloonTip.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
    }
}
