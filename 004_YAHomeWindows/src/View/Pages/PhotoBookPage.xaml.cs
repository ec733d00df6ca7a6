/*
 * WPF page that hosts the photo book web view and drives it according to a start mode set by the
 * caller. When the page loads, it re-subscribes to the auto-layout, photo-upload and cart-shown
 * events and runs ChangeMode, which uses CurrentViewMode and the id properties to pick one web
 * view action: edit, tutorial, preview, restore, order or reorder. The controller events feed two
 * progress bars, and the button methods switch the visibility of the Top, Add Order and Order
 * Confirm buttons. Most UI updates go through Dispatcher.Invoke, so those methods can be called
 * from any thread.
 */
namespace YAHomeWindows.View.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using YAHomeWindows.Accessor;
    using YAHomeWindows.CefSharp;
    using YAHomeWindows.Common;
    using YAHomeWindows.Controller;
    using YAHomeWindows.Model;

    /// <summary>
    /// PhotoBookPage.xaml の相互作用ロジック
    /// </summary>
    public partial class PhotoBookPage : PageBase
    {
        /// <summary>
        /// 現在の処理状態
        /// </summary>
        public StartScreenType CurrentViewMode
        {
            // Read by ChangeMode on every Loaded event, so it must be set before the page is
            // shown.
            get; set;
        }

        /// <summary>
        /// アルバムID ※GUID
        /// </summary>
        public String AlbumId
        {
            // Used only by the two restore routes; the web restore loads this album and also
            // writes the id into the user settings.
            get; set;
        }

        /// <summary>
        /// セーブID ※GUID
        /// </summary>
        public string SaveId
        {
            // Written to the settings in the web restore route and copied onto the current album
            // in the Cart_Order route.
            get; set;
        }

        /// <summary>
        /// 商品ID ※WORD
        /// </summary>
        public string ProductId
        {
            // Passed with OrderId only in the Cart_Reorder route.
            get; set;
        }

        /// <summary>
        /// 注文ID ※保存ではないが、再注文で使用
        /// </summary>
        public string OrderId
        {
            get; set;
        }

        /// <summary>
        /// シェア
        /// </summary>
        public bool Share
        {
            // Stored in the user settings only in the web restore route.
            get; set;
        }

        /// <summary>
        /// フォト
        /// </summary>
        public List<PhotoIdItem> PhotoIdList
        {
            get; set;
        }

        /// <summary>
        /// 二重処理防止フラグ
        /// </summary>
        private bool mIsProcessing;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotoBookPage()
        {
            this.InitializeComponent();

            // Runs inside the constructor, so the retailer data must already be loaded when the
            // page is created.
            this.InitializePage();

            // Set after InitializePage, so the tap logs sent from the button handlers carry the
            // cart screen id.
            this.screenId = Log_ScreenId.Cart;
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        override public void InitializePage()
        {
            String aCorporateColor = RetailerInfoDataAccessor.Instance.Data.CorporateColor;
            YALog.AppLog.Instance.Trace("CorporateColor:" + aCorporateColor);

            // The corporate color string must be in a form BrushConverter accepts, such as
            // "#RRGGBB" or a named color; each button gets its own brush instance.
            var bc = new BrushConverter();

            this.TopButton.Background = (Brush)bc.ConvertFrom(aCorporateColor);
            this.AddOrderButton.Background = (Brush)bc.ConvertFrom(aCorporateColor);
            this.OrderConfirmButton.Background = (Brush)bc.ConvertFrom(aCorporateColor);

            // コンテンツ領域が広がった時は、ボタンを左基準にずらす
            if (WindowController.Instance.IsLarge)
            {
                // The margin order is left, top, right, bottom, so only the left offset of 145
                // grows in the large layout.
                this.HeaderButtonArea.Margin = new Thickness(145, 5, 5, 5);
            }
        }

        /// <summary>
        /// AI自動レイアウト完了ダイアログを表示する
        /// </summary>
        public void ShowAutoLayoutCompleteDialog()
        {
            YALog.AppLog.Instance.Start();

            // The auto-layout bar is reset and hidden before the completion dialog opens in the
            // web view.
            this.HideIOProgressBar();

            // AI自動レイアウト完了ダイアログを表示する
            this.WebView.ShowAutoLayoutCompleteDialog();
        }

        /// <summary>
        /// 編集モードを切り替える
        /// </summary>
        public void ChangeMode()
        {
            // Read once, so both edit routes decide from the same value whether to show the
            // progress bar and what to pass to the web view.
            bool aAutoLayoutCompleted = AutoLayoutController.Instance.AutoLayoutCompleted;
            YALog.AppLog.Instance.Start($"ChangeMode:{CurrentViewMode} AutoLayoutCompleted:{aAutoLayoutCompleted}");

            // The current temp album is used by the edit, tutorial, preview and order routes; the
            // web restore route replaces the temp data instead.
            AlbumInfo aAlbumInfo = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;

            switch (CurrentViewMode)
            {
                case StartScreenType.CoverEdit:                         // カバー編集画面
                    YALog.AppLog.Instance.Trace(" >>> 表紙編集画面");
                    if (!aAutoLayoutCompleted)
                    {
                        // Shown only while the auto-layout is still running; it starts from the
                        // controller's last reported values.
                        this.ShowIOProgressBar();
                    }
                    this.WebView.ShowCoverEditPage(aAlbumInfo, aAutoLayoutCompleted);
                    break;

                case StartScreenType.Tutorial:                          // チュートリアル
                    YALog.AppLog.Instance.Trace(" >>> チュートリアル画面");
                    if (!aAutoLayoutCompleted)
                    {
                        this.ShowIOProgressBar();
                    }
                    this.WebView.ShowTutorialPage(aAlbumInfo, aAutoLayoutCompleted);
                    break;

                case StartScreenType.Preview:                           // プレビュー／チュートリアル終了画面
                    YALog.AppLog.Instance.Trace(" >>> プレビュー画面");
                    this.WebView.ShowPreviewPage(aAlbumInfo);
                    break;

                case StartScreenType.Cart:                              // カート
                    YALog.AppLog.Instance.Trace(" >>> カート画面");
                    this.WebView.ShowCartPageAsync();
                    break;

                case StartScreenType.Preview_WebRestore:                // WEB保存復元用プレビュー
                {
                    YALog.AppLog.Instance.Trace(" >>> WEB保存復元ルート AlbumId:" + AlbumId);

                    // The temp album is cleared before the requested album is loaded, so whether
                    // the load succeeds or fails, no earlier edit survives.
                    TempAlbumInfoAccessor.Instance.Delete();

                    // 指定アルバム情報を読み込む
                    AlbumInfo aLoadAlbumInfo = AlbumDataAccessor.Instance.LoadAlbum(AlbumId);
                    if (aLoadAlbumInfo != null)
                    {
                        // 指定アルバムの情報で仮アルバム情報を更新する
                        TempAlbumInfoAccessor.Instance.UpdateAlbum(aLoadAlbumInfo);

                        // 仮アルバム情報を再読み込みする
                        TempAlbumInfoAccessor.Instance.Load();
                    }
                    else
                    {
                        // 読み込みに失敗した場合は空データを作成して保存する
                        TempAlbumInfoAccessor.Instance.Save();
                    }

                    // 設定情報を保存する
                    UserSettingsAccessor.Instance.Settings.SaveId = SaveId;
                    // The ids and share flag are saved to disk before the restore starts in the
                    // web view.
                    UserSettingsAccessor.Instance.Settings.AlbumId = AlbumId;
                    UserSettingsAccessor.Instance.Settings.Share = Share;
                    UserSettingsAccessor.Instance.Save();

                    this.WebView.DoWebSaveData_Restore(AlbumId, SaveId);
                    break;
                }
                case StartScreenType.Preview_LocalRestore:              // ローカル保存復元用プレビュー
                    YALog.AppLog.Instance.Trace(" >>> ローカル保存復元ルート AlbumId:" + AlbumId);
                    this.WebView.DoLocalSaveData_Restore(AlbumId);
                    break;

                case StartScreenType.Cart_Order:                        // カート注文用プレビュー
                    YALog.AppLog.Instance.Trace(" >>> 注文ルート Preview -> Cart");
                    // The upload bar is reset and shown before DoOrder, so the upload events that
                    // follow update a visible bar.
                    this.ShowUploadProgressBar();

                    {
                        // 復元用SaveIdをAlbumInfoに設定する
                        aAlbumInfo.SaveId = SaveId;
                        // This changes the shared current album object, so the SaveId stays on it
                        // after the order call.
                        this.WebView.DoOrder(aAlbumInfo);
                    }
                    break;

                case StartScreenType.Cart_Reorder:                      // カート再注文用IOProc
                    YALog.AppLog.Instance.Trace(" >>> 再注文ルート Top -> Cart OrderId" + OrderId);
                    // Reorder works from OrderId and ProductId alone and does not use the current
                    // album.
                    this.WebView.DoReorder(OrderId,ProductId);
                    break;

            }
        }

        /// <summary>
        /// イベントハンドラ追加
        /// </summary>
        private void AddEventHandler()
        {
            // 自動レイアウト結果コールバック
            AutoLayoutController.Instance.OnError += AutoLayoutController_OnError;

            // 自動レイアウトプログレスダイアログ更新
            AutoLayoutController.Instance.Uploaded += AutoLayoutController_Uploaded;

            // 自動レイアウト全代入完了通知
            AutoLayoutController.Instance.AllCompleted += this.AutoLayoutController_AllCompleted;

            // 注文画像送信完了通知
            UploadPhotoController.Instance.Uploaded += UploadPhotoController_Uploaded;

            // SFCCカート表示通知
            this.WebView.OnShownSFCCCart += this.WebView_OnShownSFCCCart;
        }

        /// <summary>
        /// イベントハンドラ解除
        /// </summary>
        private void RemoveEventHandler()
        {
            // 自動レイアウト結果コールバック
            AutoLayoutController.Instance.OnError -= AutoLayoutController_OnError;

            // 自動レイアウトプログレスダイアログ更新
            AutoLayoutController.Instance.Uploaded -= AutoLayoutController_Uploaded;

            // 自動レイアウト全代入完了通知
            AutoLayoutController.Instance.AllCompleted -= this.AutoLayoutController_AllCompleted;

            // 注文画像送信完了通知
            UploadPhotoController.Instance.Uploaded -= UploadPhotoController_Uploaded;

            // SFCCカート表示通知
            this.WebView.OnShownSFCCCart -= this.WebView_OnShownSFCCCart;
        }

        /// <summary>
        /// 自動レイアウト結果コールバック
        /// </summary>
        private void AutoLayoutController_OnError(int funcResult)
        {
            // Only result code 10008 is handled; any other code is ignored and the page stays as
            // it is.
            switch(funcResult)
            {
                case 10008:                                             // 既に購入済みで続行が出来ない
                    String aMessage = Properties.Resources.ID006_01;
                    // The page moves to the Term page only when the dialog returns true; any other
                    // result leaves the page where it is.
                    if( DialogController.Instance.ShowInfoDialog( aMessage, ButtonType.Close ) == true )
                    {
                        PageController.Instance.MovePage(PageType.Term);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// 自動レイアウトプログレスダイアログ更新
        /// </summary>
        private void AutoLayoutController_Uploaded(int currentValue, int totalValue, int? uploadTime, int parallelUploadNum)
        {
            this.IOProgressBar.UpdateProgress(currentValue, totalValue, uploadTime, parallelUploadNum);
        }

        /// <summary>
        /// AI自動レイアウト完了ダイアログを表示する
        /// </summary>
        private void AutoLayoutController_AllCompleted()
        {
            YALog.AppLog.Instance.Start("**** PhotoBookPage::AllCompleted ****");
            // Completion of the auto-layout leads to the completion dialog through
            // ShowAutoLayoutCompleteDialog, which hides the progress bar first.
            this.ShowAutoLayoutCompleteDialog();
        }

        /// <summary>
        /// 注文画像送信完了通知
        /// </summary>
        private void UploadPhotoController_Uploaded(int currentValue, int totalValue)
        {
            // Completion is signalled when every photo has been reported, for example 3 of 3.
            bool isUploaded = (totalValue > 0 && currentValue == totalValue);
            // Marshals onto the UI thread, so the upload event may be raised from any thread.
            this.Dispatcher.Invoke(() =>
            {
                // プログレスバー非表示
                if(isUploaded == true)
                {
                    // The bar is hidden first and then still updated, so its last values read, for
                    // example, 3 of 3.
                    this.UploadProgressBar.Visibility = Visibility.Hidden;
                }
                // 進捗
                this.UploadProgressBar.UpdateProgress( currentValue, totalValue);
            });
        }

        /// <summary>
        /// ページがロードされた時に実行される処理です。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Start("**** PhotoBookPage::Page_Loaded ****");

            // Removing before adding keeps a single subscription per handler when Loaded fires
            // more than once for the same page.
            this.RemoveEventHandler();
            this.AddEventHandler();
            // Resets the bar before ChangeMode, which may show it again with the controller's
            // current values.
            this.HideIOProgressBar();
            // ChangeMode runs only after the page has been laid out, because the web view content
            // must already exist.
            this.ChangeMode(); // ページ描画・iframe生成後に呼ばれるようLoadedタイミングで呼び出し

        }

        /// <summary>
        /// ページがアンロードされた時に実行される処理です。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Start("**** PhotoBookPage::Page_Unloaded ****");

            // The controllers are shared singletons, so handlers left attached would keep calling
            // into this page after it leaves.
            this.RemoveEventHandler();
        }

        /// <summary>
        /// SFCC:カートが表示された時に実行される処理です。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebView_OnShownSFCCCart(object sender, EventArgs e)
        {
            // Raised by the web view once the cart is displayed; the only effect is to show the
            // white background behind it.
            YALog.AppLog.Instance.Trace("@@@@ SFCCカートが表示されました");

            // 白背景を表示とする
            this.WebViewBackground.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// キーボードキー押下時処理
        /// </summary>
        private void Page_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// WEBビューのサイズを変更する
        /// </summary>
        private void ChangeWebViewSize(bool isDialogMode)
        {
            // ダイアログ専用表示の場合は枠を狭く、通常表示は枠を広くする
            this.Dispatcher.Invoke(() =>
            {
                this.WebView.ChangeWebViewSize(isDialogMode);
            }
            );
        }

        /// <summary>
        /// 自動レイアウト用プログレスバーを表示する
        /// </summary>
        private void ShowIOProgressBar()
        {
            // Waits for the UI thread to run the update, so the bar is visible when this method
            // returns.
            this.Dispatcher.Invoke(() =>
            {
                // 最後のステータスを引き継ぐ
                int aCurrentValue = AutoLayoutController.Instance.CurrentValue;
                int aTotalValue = AutoLayoutController.Instance.TotalValue;
                int? aUploadTime = AutoLayoutController.Instance.UploadTime;
                int aParallelUploadNum = AutoLayoutController.Instance.ParallelUploadNum;
                this.IOProgressBar.UpdateProgress(aCurrentValue, aTotalValue, aUploadTime, aParallelUploadNum);

                this.IOProgressBar.Visibility = Visibility.Visible;
            }
           );
        }

        /// <summary>
        /// 自動レイアウト用プログレスバーを非表示にする
        /// </summary>
        private void HideIOProgressBar()
        {
            this.Dispatcher.Invoke(() =>
            {
                this.IOProgressBar.ResetProgress();
                this.IOProgressBar.Visibility = Visibility.Hidden;
            }
           );
        }

        /// <summary>
        /// 注文送信中プログレスバーを表示する
        /// </summary>
        private void ShowUploadProgressBar()
        {
            this.Dispatcher.Invoke(() =>
            {
                // The WPF upload bar and the web view's own progress indicator are started
                // together; HideUploadProgressBar ends both.
                this.UploadProgressBar.ResetProgress();
                this.UploadProgressBar.Visibility = Visibility.Visible;
                // プログレスバー表示開始
                this.WebView.ShowProgressBar();
            }
           );
        }

        /// <summary>
        /// 注文送信中プログレスバーを非表示にする
        /// </summary>
        private void HideUploadProgressBar()
        {
            this.Dispatcher.Invoke(() =>
            {
                this.UploadProgressBar.ResetProgress();
                this.UploadProgressBar.Visibility = Visibility.Hidden;
                // プログレスバー表示終了
                this.WebView.HideProgressBar();
            }
           );
        }

        /// <summary>
        /// 次へボタン・注文ボタンを非表示(表示する)
        /// </summary>
        override public void HideCartButton()
        {
            YALog.AppLog.Instance.Start("**** PhotoBookPage::HideCartButton ****");

            // ボタンを非表示（表示する）
            this.Dispatcher.Invoke(() =>
            {
                // All three buttons are hidden on the UI thread before the base class runs its
                // part.
                this.TopButton.Visibility = Visibility.Hidden;
                this.AddOrderButton.Visibility = Visibility.Hidden;
                this.OrderConfirmButton.Visibility = Visibility.Hidden;
            });

            // ベースの下の部分も処理する
            base.HideCartButton();
        }

        /// <summary>
        /// TOPへ戻る・注文に追加を表示する
        /// </summary>
        public void ShowTopAndAddOrderButton()
        {
            YALog.AppLog.Instance.Start();

            // ボタンを非表示（表示する）
            this.Dispatcher.Invoke(() =>
            {
                // Each button-state method sets all three buttons, so the result does not depend
                // on which buttons were visible before.
                this.TopButton.Visibility = Visibility.Visible;
                this.AddOrderButton.Visibility = Visibility.Visible;
                this.OrderConfirmButton.Visibility = Visibility.Hidden;
            });

        }

        /// <summary>
        /// ご注文手続きに進むを表示する
        /// </summary>
        public void ShowOrderConfirmButton()
        {
            YALog.AppLog.Instance.Start();

            // ボタンを非表示（表示する）
            this.Dispatcher.Invoke(() =>
            {
                this.TopButton.Visibility = Visibility.Hidden;
                this.AddOrderButton.Visibility = Visibility.Hidden;
                this.OrderConfirmButton.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// ご注文手続きに進むを非表示
        /// </summary>
        public void HiddenOrderConfirmButton()
        {
            YALog.AppLog.Instance.Start();

            // ボタンを非表示（表示する）
            this.Dispatcher.Invoke(() =>
            {
                this.TopButton.Visibility = Visibility.Hidden;
                this.AddOrderButton.Visibility = Visibility.Hidden;
                this.OrderConfirmButton.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// ご注文手続きに進むを有効にする
        /// </summary>
        public void EnableOrderConfirmButton()
        {
            YALog.AppLog.Instance.Start();

            this.Dispatcher.Invoke(() =>
            {
                // Only enables the button; whether it is visible is set separately by the show and
                // hide methods.
                this.OrderConfirmButton.IsEnabled = true;
            });
        }

        /// <summary>
        /// ご注文手続きに進むを無効にする
        /// </summary>
        public void DisableOrderConfirmButton()
        {
            YALog.AppLog.Instance.Start();

            this.Dispatcher.Invoke(() =>
            {
                this.OrderConfirmButton.IsEnabled = false;
            });
        }

        /// <summary>
        /// TOPへ戻るを表示する
        /// </summary>
        public void ShowTopButton()
        {
            YALog.AppLog.Instance.Start();

            // ボタンを非表示（表示する）
            this.Dispatcher.Invoke(() =>
            {
                this.TopButton.Visibility = Visibility.Visible;
                this.AddOrderButton.Visibility = Visibility.Hidden;
                this.OrderConfirmButton.Visibility = Visibility.Hidden;
            });
        }

        /// <summary>
        /// TOPへ戻るボタン押下
        /// </summary>
        private void TopButton_Click(object sender, RoutedEventArgs e)
        {
            // Log
            (string code ,string message ) = ((FrameworkElement)sender).Name == "TopButton" ? ( "①" , "TOPへ戻るボタン") : ( "②" , "追加注文ボタン");
            // TopButton and AddOrderButton share this handler; the sender's name picks the log
            // code, and any name other than TopButton is logged as the add-order button.
            FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, code, message, null);

            // 保存中でない場合は処理
            if (this.UploadProgressBar.IsUploaded == true)
            {
                // Buttons and the upload bar are cleared before the local data is deleted and the
                // page moves to the top.
                this.HideCartButton();
                this.HideUploadProgressBar();

                // ローカルを削除後にTOPへ戻る
                PageController.Instance.DeleteLocalDataAndMoveTopPage();
            }
            else
            {
                // 注文データ送信中はボタンは動作しない
                String aMessage = Properties.Resources.ID008_00;
                DialogController.Instance.ShowInfoDialog(aMessage, ButtonType.OK);
            }
        }

        /// <summary>
        /// マウスボタンが上がった時に実行する処理です。
        /// カート表示中はモーダル状態に応じてTOPへ戻る・追加注文ボタンの表示を切り替えます。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override async void PageBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only the cart page is checked; on other pages the base handler runs at once.
            if (CefSharpController.Instance.IsCartPage())
            {
                // ちらつき防止に一呼吸置き態勢を取ること
                await System.Threading.Tasks.Task.Delay(500);

                // モーダル状態を監視する
                if (await CefSharpController.Instance.DoCheckViewOverRayBgJs() == true)
                {
                    this.TopButton.Visibility = Visibility.Visible;
                    this.AddOrderButton.Visibility = Visibility.Visible;
                }
                else
                {
                    this.TopButton.Visibility = Visibility.Collapsed;
                    this.AddOrderButton.Visibility = Visibility.Collapsed;
                }
            }

            base.PageBase_PreviewMouseUp(sender, e);
        }

        /// <summary>
        /// カートの表示していた際のページから発火するイベントです
        /// 注文確定ボタン押下時処理
        /// </summary>
        private async void OrderConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // The wait wall is shown before the duplicate check, and this method hides it only
            // when an exception is caught.
            WaitWallController.Instance.ShowWaitWall();

            try
            {

                // Log
                FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "④", "注文確定ボタン", CefSharpController.Instance.mSaveIds);

                YALog.AppLog.Instance.Start("!!!! SFCC注文確定処理:開始 !!!!");

                // 二重処理防止
                if (mIsProcessing)
                {
                    YALog.AppLog.Instance.Trace("**** SFCC注文確定処理:処理中... ****");
                    return;
                }

                // The flag is set before the reset is queued, so any click handled before the
                // reset runs returns early.
                mIsProcessing = true;

                // イベント受信(全ての処理が終了)後にフラグを解除する。
                // この処理は必ずCallCartOrderEventより前に入れること。
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    mIsProcessing = false;
                    YALog.AppLog.Instance.End("++++++++");
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                CefSharpController.Instance.CallCartOrderEvent();

                // This end log is written before the queued reset runs.
                YALog.AppLog.Instance.End("!!!! SFCC注文確定処理:終了 !!!!");
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
                WaitWallController.Instance.HideWaitWall();
            }
        }


    }
}
