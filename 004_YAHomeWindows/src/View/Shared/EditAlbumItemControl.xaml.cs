/*
 * Card for one saved photobook in the album list, holding either temporary save data or
 * server-side edit data. The constructor wires the balloon hint's four buttons to the handler set
 * for the album type. It then fills the captions, thumbnail, remaining-days text, status color and
 * thumbnail size from the SaveData. Edit-data handlers log the tap and call AlbumController, while
 * temporary-data handlers restore locally, ask the user to log in, or delete through the server
 * API. A successful edit, delete, login or temporary delete raises Updated so the owning screen
 * can reload its list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model.Response;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;

namespace YAHomeWindows.View.Shared
{
    public partial class EditAlbumItemControl : UserControl
    {
        /// <summary>サムネイル画像プロパティー</summary>
        public static readonly DependencyProperty ThumbnailImageProperty =
            DependencyProperty.Register("ThumbnailImage", typeof(BitmapImage), typeof(EditAlbumItemControl), new PropertyMetadata(null));
        /// <summary>1番目のキャプション（フォトブック表紙に印刷する項目）プロパティー</summary>
        public static readonly DependencyProperty FirstCaptionProperty =
            DependencyProperty.Register("FirstCaption", typeof(string), typeof(EditAlbumItemControl), new PropertyMetadata("1番目キャプション"));
        /// <summary>2番目のキャプション（フォトブック表紙に印刷する項目）プロパティー</summary>
        public static readonly DependencyProperty SecondCaptionProperty =
            DependencyProperty.Register("SecondCaption", typeof(string), typeof(EditAlbumItemControl), new PropertyMetadata("2番目キャプション"));
        /// <summary>保存期間プロパティー</summary>
        public static readonly DependencyProperty ExpireDaysProperty =
            DependencyProperty.Register("ExpireDays", typeof(string), typeof(EditAlbumItemControl), new PropertyMetadata("XX"));

        /// <summary>アイテムID</summary>
        public int ItemId { get; set; }

        /// <summary>アイテム種別</summary>
        public AlbumType ItemType { get; set; }

        /// <summary>サムネイル画像</summary>
        public BitmapImage ThumbnailImage
        {
            get { return (BitmapImage)GetValue(ThumbnailImageProperty); }
            set { SetValue(ThumbnailImageProperty, value); }
        }

        /// <summary>1番目のキャプション（フォトブック表紙に印刷する項目）</summary>
        public string FirstCaption
        {
            get { return (string)GetValue(FirstCaptionProperty); }
            set { SetValue(FirstCaptionProperty, value); }
        }

        /// <summary>2番目のキャプション（フォトブック表紙に印刷する項目）</summary>
        public string SecondCaption
        {
            get { return (string)GetValue(SecondCaptionProperty); }
            set { SetValue(SecondCaptionProperty, value); }
        }

        /// <summary>保存情報データ</summary>
        public BookDataBase mBookData;

        /// <summary>保存期間</summary>
        public string ExpireDays
        {
            get { return (string)GetValue(ExpireDaysProperty); }
            set { SetValue(ExpireDaysProperty, value); }
        }

        /// <summary>
        /// アイテム更新のデリゲート
        /// （呼び出し先トップ画面用。
        /// 編集、コピーして編集、削除　実行時に呼び出され、一覧の再更新を行う）
        /// </summary>
        /// <param name="albumType">アルバム種別</param>
        public delegate void UpdatedEventHandler(AlbumType albumType);

        /// <summary>アイテム更新時に発生するイベント</summary>
        public event UpdatedEventHandler Updated;

        /// <summary>ログ出力 画面ID</summary>
        private Log_ScreenId screenId = Log_ScreenId.Top;

        /// <summary>
        /// 編集アルバム用コントロールのコンストラクタ
        /// </summary>
        /// <param name="itemType">アルバム種別</param>
        /// <param name="bookData">保存情報データ</param>
        public EditAlbumItemControl(AlbumType itemType, BookDataBase bookData)
        {
            // InitializeComponent has to come first because InitializeControl and the data setters
            // touch named elements created from the markup.
            InitializeComponent();

            // コントロールを初期化する
            InitializeControl(itemType);

            // アイテム情報を設定
            ItemType = itemType;

            // 表示情報を設定
            mBookData = bookData;

            // Data that is not a SaveData fills nothing. The registered defaults of the caption
            // and ExpireDays properties remain, and no status color or paper size is applied.
            switch (itemType)
            {
                // 一時保存データのとき
                case AlbumType.TempData:
                    var tempData = bookData as SaveData;
                    if (tempData != null)
                    {
                        ItemId = tempData.ItemId;
                        FirstCaption = tempData.GetFirstCaption();
                        SecondCaption = tempData.GetSecondCaption();
                        // The thumbnail is built from the URL by BitmapImageUtil. ExpireDays holds
                        // the remaining days as text, for example "30" when CheckExpireDate
                        // returns 30.
                        ThumbnailImage = BitmapImageUtil.Create(tempData.ThumbnailUrl);
                        // CheckExpireDate also sets the status color and icons, which is why it
                        // can only run after InitializeComponent.
                        ExpireDays = CheckExpireDate(tempData).ToString();
                        SetPaperSize(tempData);
                    }
                    break;

                // 編集データのとき
                case AlbumType.EditData:
                    var saveData = bookData as SaveData;
                    if (saveData != null)
                    {
                        ItemId = saveData.ItemId;
                        FirstCaption = saveData.GetFirstCaption();
                        SecondCaption = saveData.GetSecondCaption();
                        ThumbnailImage = BitmapImageUtil.Create(saveData.ThumbnailUrl);
                        ExpireDays = CheckExpireDate(saveData).ToString();
                        SetPaperSize(saveData);
                        // Only edit data can show the share icon; temporary data never checks the
                        // share flag.
                        if (saveData.Share)
                        {
                            ShareIcon.Visibility = Visibility.Visible;
                            YALog.AppLog.Instance.Trace($"SaveID[{saveData.SaveId}]は共有されています。");
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 用紙サイズ
        /// </summary>
        /// <param name="saveData">保存情報データ</param>
        private void SetPaperSize(BookDataBase saveData)
        {
            // 保存期間を取得
            DateTime expireDate = saveData.GetExpireDate();
            // The expire date is read here only for the trace log; the size choice depends on the
            // paper size type alone.
            YALog.AppLog.Instance.Trace(expireDate.ToString());

            PaperSizeType type = saveData.GetPaperSizeType();
            // The default branch covers every size other than A5 and is logged as A4, although it
            // sets no size.
            switch (type)
            {
                case PaperSizeType.A5:
                    YALog.AppLog.Instance.Trace("●●●●SetPaperSize -> A5");
                    // A5 books get a 178 by 241 thumbnail area; other paper sizes keep the size
                    // from the markup.
                    ThumbnailImageArea.Width = 178;
                    ThumbnailImageArea.Height = 241;
                    break;
                default:
                    YALog.AppLog.Instance.Trace("○○○○SetPaperSize -> A4");
                    break;
            }
        }

        /// <summary>
        /// 保存期間状態の判定
        /// </summary>
        /// <param name="saveData">保存情報データ</param>
        /// <returns>期間内日数</returns>
        private int CheckExpireDate(SaveData saveData)
        {
            // 保存期間を取得し、ステータスを判定する
            DateTime expireDate = saveData.GetExpireDate();
            YALog.AppLog.Instance.Trace(expireDate.ToString());
            // The helper fills diffDate, and it is returned unchanged whatever the status, so
            // ExpireDays shows it in every case.
            ExpireDateType expireDateType = DateTimeHelper.CheckExpireDateType(expireDate, out int diffDate);

            switch (expireDateType)
            {
                // 三か月前以内
                case ExpireDateType.Notice:
                    // 保存期限ステータスコントロールの背景色を設定
                    Color colorNotice = (Color)Application.Current.Resources["Color_SaveData_Notice"];
                    // The color is looked up in application resources by key. A missing key yields
                    // null, and unboxing that to Color throws, which fails the constructor.
                    StatusColor.Fill = new SolidColorBrush(colorNotice);
                    // 期限切れアイコンを表示
                    ExpireDateIcon.Visibility = Visibility.Visible;
                    break;
                // 一か月前以内
                case ExpireDateType.Caution:
                    // 保存期限ステータスコントロールの背景色を設定
                    Color colorCaution = (Color)Application.Current.Resources["Color_SaveData_Caution"];
                    StatusColor.Fill = new SolidColorBrush(colorCaution);
                    // 期限切れアイコンを表示
                    ExpireDateIcon.Visibility = Visibility.Visible;
                    break;
                // Any status other than Notice or Caution lands here and shows the edit icon, so
                // this method never sets both the edit icon and the expire icon visible.
                default:
                    YALog.AppLog.Instance.Trace($"保存期限は、あと[{diffDate}]日です");
                    // 編集アイコン表示
                    EditIcon.Visibility = Visibility.Visible;
                    break;
            }
            return diffDate;
        }

        /// <summary>
        /// コントロールを初期化する
        /// </summary>
        /// <param name="itemType">アルバム種別</param>
        private void InitializeControl(AlbumType itemType)
        {
            switch (itemType)
            {
                case AlbumType.TempData:
                    // バルーンヒントにクリックイベントハンドラーを登録
                    BalloonTip.IsEnabled = true;
                    // Temporary data uses the Temp handlers, which ask for a login or act locally
                    // instead of calling AlbumController.
                    BalloonTip.EditButtonClick += TempEditButton_Click;
                    BalloonTip.CopyButtonClick += TempCopyButton_Click;
                    BalloonTip.ShareButtonClick += TempShareButton_Click;
                    BalloonTip.DeleteButtonClick += TempDeleteButton_Click;
                    break;

                case AlbumType.EditData:
                    // バルーンヒントにクリックイベントハンドラーを登録
                    BalloonTip.IsEnabled = true;
                    // Edit data routes each balloon button to a handler that logs the tap and
                    // calls AlbumController with mBookData.
                    BalloonTip.EditButtonClick += EditButton_Click;
                    BalloonTip.CopyButtonClick += CopyButton_Click;
                    BalloonTip.ShareButtonClick += ShareButton_Click;
                    BalloonTip.DeleteButtonClick += DeleteButton_Click;
                    break;

                // Other album types attach no handlers and leave BalloonTip.IsEnabled as the
                // markup sets it, which is the value the mouse handlers check.
                default:
                    break;
            }
        }

        /// <summary>
        /// 編集ボタン押下時のイベント
        /// （一旦復元してから編集画面に遷移する）
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Start(">>>> 編集ボタン押下");

            // 編集ボタン（編集アルバム用）タップアクセスログ送信処理
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑬-1", "編集ボタン", mBookData.SaveId);

            // 別スレッドで実行する（画面表示を止めないため）
            Dispatcher.Invoke(new Action(
                async () =>
                {
                    // This async lambda, passed as an Action, runs on the dispatcher thread up to
                    // this await. Invoke then returns and the click handler finishes while the
                    // restore is still pending, so the code after the await runs later.
                    bool result = await AlbumController.Instance.WebRestoreAsync(mBookData);

                    // A successful restore raises Updated with SaveData rather than EditData; a
                    // false result raises nothing.
                    if (result)
                    {
                        // アイテム更新のデリゲートを呼び出し先に通知する
                        Updated?.Invoke(AlbumType.SaveData);
                    }
                }));
        }

        /// <summary>
        /// コピーボタン押下時のイベント
        /// （復元して、編集画面に遷移する）
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            // Copy and share only await the controller call. Unlike edit and delete, they never
            // raise Updated, whatever the result.
            YALog.AppLog.Instance.Start(">>>> コピーボタン押下");

            // コピーボタン（編集アルバム用）タップアクセスログ送信処理
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑬-2", "コピーして編集ボタン", mBookData.SaveId);

            // 別スレッドで実行する（画面表示を止めないため）
            Dispatcher.Invoke(new Action(
                async () =>
                {
                    // コピーして編集ボタン押下時の処理（編集アルバム）
                    // （Web、アプリでコピーしてコピーしてから編集画面を表示する共通処理）
                    await AlbumController.Instance.CopyAsync(mBookData);
                }));
        }

        /// <summary>
        /// シェアボタン押下時のイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            // The tap log labels this the edit-on-smartphone button, while the controller call
            // hands mBookData to ShareAsync.
            YALog.AppLog.Instance.Start(">>>> シェアボタン押下");

            // シェアボタン（編集アルバム用）タップアクセスログ送信処理
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑬-3", "スマホで編集ボタン", mBookData.SaveId);

            // 別スレッドで実行する（画面表示を止めないため）
            Dispatcher.Invoke(new Action(
                async () =>
                {
                    // シェアボタン押下時の処理
                    // 選択した保存情報をスマフォに渡す
                    await AlbumController.Instance.ShareAsync(mBookData);
                }));
        }

        /// <summary>
        /// 削除ボタン押下時のイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Deletion goes straight to the controller with no confirmation dialog here, unlike
            // the temporary-data delete.
            YALog.AppLog.Instance.Start(">>>> 削除ボタン押下");

            // 削除ボタン（編集アルバム用）タップアクセスログ送信処理
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑬-4", "削除ボタン", mBookData.SaveId);

            // 別スレッドで実行する（画面表示を止めないため）
            Dispatcher.Invoke(new Action(
                async () =>
                {
                    // 編集アルバム内容削除処理
                    bool result = await AlbumController.Instance.DeleteAsync(mBookData);

                    // Only a true delete result raises Updated, with SaveData as for edit.
                    if (result)
                    {
                        // アイテム更新のデリゲートを呼び出し先に通知する
                        Updated?.Invoke(AlbumType.SaveData);
                    }
                }));
        }

        /// <summary>
        /// 一時保存編集ボタンのクリックイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void TempEditButton_Click(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Start(">>>> 一時保存::編集ボタン押下");

            // 復元と編集処理へ
            Dispatcher.Invoke(
                () =>
                {
                    // This runs synchronously on the dispatcher, and unlike the edit-data handlers
                    // it sends no tap log.
                    PageController.Instance.DoLocalRestore(mBookData);
                });
        }

        /// <summary>
        /// 一時保存コピーボタンのクリックイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void TempCopyButton_Click(object sender, RoutedEventArgs e)
        {
            // ログイン前「コピーして編集」or「スマフォで編集」進む時、メッセージを変える
            var message = Properties.Resources.ID001_03;
            // Copy and share of temporary data follow one path that differs only in the prompt
            // text.
            UpdateTempData(message);
        }

        /// <summary>
        /// 一時保存シェアボタンのクリックイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void TempShareButton_Click(object sender, RoutedEventArgs e)
        {
            // The share prompt is built from the balloon's share button caption. A sender that is
            // not a BalloonTipControl shows no prompt.
            if (sender is BalloonTipControl item)
            {
                var shareItem = item.ShareButton.Content;

                // ログイン前「コピーして編集」or「スマフォで編集」進む時、メッセージを変える
                var message = string.Format(Properties.Resources.ID001_04, shareItem);
                UpdateTempData(message);
            }
        }

        /// <summary>
        /// 一時保存削除ボタンのクリックイベント
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void TempDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the edit-data delete, no tap log is sent here, and the confirmation dialog
            // runs inside the dispatcher lambda.
            YALog.AppLog.Instance.Start(">>>> 一時保存::削除ボタン押下");

            Dispatcher.Invoke(new Action(
                async () =>
                {
                    // 削除確認ダイアログを表示
                    var message = Properties.Resources.ID001_05;
                    // The API is called only after a Yes answer. On a false API result the list is
                    // left as it is and an error dialog is shown instead.
                    var result = DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo);

                    if (result)
                    {
                        // サーバー側に一時保存データを削除するAPI呼び出し
                        if (await TempSaveDataHelper.CallDeleteTempSaveApiAsync())
                        {
                            // 正常終了時はアイテム更新のデリゲートを呼び出し先に通知する
                            Updated?.Invoke(AlbumType.TempData);
                        }
                        else
                        {
                            // エラーメッセージ表示 [ID000_03]インターネットに接続されていないためご利用できません
                            var errorMessage = Properties.Resources.ID000_03;
                            // With only an OK button the dialog result is ignored; the dialog just
                            // informs the user.
                            DialogController.Instance.ShowConfirmDialog(errorMessage, ButtonType.OK);
                        }
                    }
                }));
        }

        /// <summary>
        /// ボタン押下時の処理
        /// </summary>
        /// <param name="message">メッセージ</param>
        private void UpdateTempData(string message)
        {
            Dispatcher.Invoke(
                () =>
                {
                    // Updated fires only when the user chooses login in the confirm dialog and
                    // then completes the login dialog. Cancelling either dialog leaves the list
                    // unchanged.
                    if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.LoginCancel))
                    {
                        if (DialogController.Instance.ShowLoginDialog(true))
                        {
                            YALog.AppLog.Instance.Trace(">>>> ログイン：OK");

                            // ログイン後の処理
                            Updated?.Invoke(AlbumType.TempData);
                        }
                    }
                }
            );
        }

        /// <summary>
        /// バルーンヒントを表示する
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover shows and hides the balloon only while IsEnabled is true, which
            // InitializeControl sets for temporary and edit data.
            if (BalloonTip.IsEnabled)
            {
                BalloonTip.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// バルーンヒントを非表示にする
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (BalloonTip.IsEnabled)
            {
                // Collapsed takes the balloon out of layout when the pointer leaves.
                BalloonTip.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// シェアアイコンを表示する
        /// </summary>
        private void ShowShareIcon()
        {
            // Does the same as the share branch in the constructor.
            ShareIcon.Visibility = Visibility.Visible;
        }
    }
}
