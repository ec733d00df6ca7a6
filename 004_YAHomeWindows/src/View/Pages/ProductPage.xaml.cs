/*
 * Builds the product choice screen for the album being edited and stores the chosen product. On
 * load it clears the grids, finds the service list for the album's theme and fills a page-count
 * row plus one price grid each for HC_A5 and HC_A4. Items in all three grids take their colour
 * from the `Color_{i}` resource at their index, so column i matches across the rows. Each price
 * item is wired to BtnNext_Click, and AfterFunction expects that PriceItemControl as its sender.
 * Load failures are logged, then an error dialog and a move to the top page run on a background
 * task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YALog;
using static YAHomeWindows.Properties.Resources;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// 商品選択画面
    /// </summary>
    public partial class ProductPage : PageBase
    {
        /// <summary>
        /// ページ内でリソースから取得して色を設定するサービスIDタグを表示順に登録
        /// </summary>
        public readonly Enum[] DisplayOrderList = {
            ServiceType.HC_A5,
            ServiceType.HC_A4,
        };

        /// <summary>
        /// 戻る時に遷移するページタイプ
        /// </summary>
        public override PageType BackPageType =>
            PageType.Theme;

        /// <summary>
        /// 現在のページタイプ
        /// </summary>
        public override PageType CurrentPageType =>
            PageType.Product;

        /// <summary>
        /// 次へ進む時に遷移するページタイプ
        /// </summary>
        public override PageType NextPageType =>
            PageType.CoverSelect;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProductPage()
        {
            // InitializeComponent must run first, because the named grids that FindName looks up
            // later are created from the XAML.
            this.InitializeComponent();
            InitializePage();
            // クリック系のログ
            this.screenId = Log_ScreenId.Page;
        }

        /// <summary>
        /// ロードハンドラ
        /// </summary>
        /// <returns>true: ロード成功, false: ロード失敗</returns>
        public override bool LoadedHandler()
        {
            // Any exception from the lookups or from building items lands in the catch below,
            // which logs it, sends the user to the top page and returns false.
            try
            {
                // 前にクリックした時の状態を戻す
                ResetProductArea();

                // The service list comes from the initial info, and the album's ThemeId selects
                // the matching entry.
                var serviceInfoList = InitialInfoDataAccessor.Instance.InitialInfo.ServiceList;
                var themeId = TempAlbumInfoAccessor.Instance.CurrentEditAlbum.ThemeId;
                // SingleOrDefault throws if two entries share the theme id, and that exception is
                // caught below; with no match it yields null and leads to the error branch.
                var serviceInfo = serviceInfoList.SingleOrDefault(c => c.ThemeId == themeId);
                var serviceList = serviceInfo?.ServiceInfo;
                if (serviceList == null)
                {
                    AppLog.Instance.Error($"★★★商材リスト初期化失敗: Theme {themeId}");
                    // The dialog and the page move run on a background task that is not awaited,
                    // so false is returned at once.
                    ShowErrorDialogAndReturnTop();
                    return false;
                }
                // Icons come from remote config and are matched by ProductId in SetPriceArea;
                // products with no match get no icon.
                var iconInfoList = RemoteConfigAccessor.Instance.IconInfoOfProductSelectPage.Data;

                // The page-count row is built from the HC_A5 products only, and it lines up with
                // both price grids by index.
                SetPageNumArea(serviceList);

                // 【HC】AL5
                SetPriceArea(serviceList, iconInfoList, ServiceType.HC_A5, showMaxFrameArea: true);
                // 【HC】フォトブックA4
                var showMaxFrameArea = themeId == ((int)Theme.Stuffed).ToString("d");
                // The A4 maximum-frame area is shown only when the theme id string equals the
                // Stuffed enum value written as a decimal number, while A5 always shows it.
                SetPriceArea(serviceList, iconInfoList, ServiceType.HC_A4, showMaxFrameArea);

                // The same flag that shows the A4 frame area also selects which pair of captions
                // the two item areas get.
                if (showMaxFrameArea)
                {
                    this.A5ItemArea.Caption = ID203_15;
                    this.A4ItemArea.Caption = ID203_16;
                }
                else
                {
                    this.A5ItemArea.Caption = ID203_02;
                    this.A4ItemArea.Caption = ID203_06;
                }

                return true;
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
                ShowErrorDialogAndReturnTop();
                return false;
            }
        }

        /// <summary>
        /// ロード後動作
        /// </summary>
        /// <param name="sender">コールした親要素</param>
        /// <returns>成功した場合はtrue(次画面遷移可能)、失敗した場合はfalse(次画面遷移不可)</returns>
        public override bool AfterFunction(Object sender)
        {
            // The result stays false on the auto-skip path, because MovePage to FolderSelect has
            // already happened there and the caller must not go on to CoverSelect as well.
            bool result = false;
            try
            {
                // 選択された情報取得
                var selectProductItemControl = sender as PriceItemControl;
                // With any other sender, nothing is logged or saved and false is returned.
                if (selectProductItemControl != null)
                {
                    // The analytics event is sent before the album changes, so it goes out even if
                    // the save below throws.
                    SendAnalyticsLog(selectProductItemControl.Product.PageNumber, selectProductItemControl.Product.ProductId);

                    var currentAlbum = TempAlbumInfoAccessor.Instance.CurrentEditAlbum;
                    currentAlbum.Product = selectProductItemControl.Product;

                    // 自動進行設定を取得
                    var autoProcessing = UserSettingsAccessor.Instance.Settings.CoverSelectPage;
                    // When the cover step is set to be skipped, the saved design category and
                    // design are copied into the album, so FolderSelect can run without the cover
                    // page.
                    if (autoProcessing.IsSkipped)
                    {
                        // 自動進行
                        currentAlbum.DesignCategoryId = autoProcessing.CategoryId;
                        currentAlbum.DesignId = autoProcessing.DesignId;
                        // Tempアルバム情報書き込み
                        TempAlbumInfoAccessor.Instance.Save();
                        // ページ不要フォルダ選択画面に遷移する
                        PageController.Instance.MovePage(PageType.FolderSelect);
                    }
                    else
                    {
                        // Tempアルバム情報書き込み
                        TempAlbumInfoAccessor.Instance.Save();
                        result = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged here; the caller sees false and stays on this page.
                AppLog.Instance.Error(e);
            }

            return result;
        }

        /// <summary>
        /// ページ数エリアを設定
        /// </summary>
        /// <param name="serviceList">サービス情報リスト</param>
        private void SetPageNumArea(List<ServiceItem> serviceList)
        {
            // The cast needs a UniformGrid named PageNumArea in the XAML.
            var pageNumArea = (UniformGrid) FindName(nameof(PageNumArea));

            // First throws if no service has the id HC_A5, since ServiceId is compared with the
            // enum name as a string; inside LoadedHandler that exception is caught.
            var serviceItem = serviceList.First(m => m.ServiceId.Equals(ServiceType.HC_A5.ToString()));
            var productItemList = serviceItem.ProductList.Select(m => (m.ProductId, m.PageNumber, m.MaxFrame)).ToList();

            for (int i = 0; i < productItemList.Count; i++)
            {
                var productItem = productItemList[i];
                // The application resources must hold `Color_0`, `Color_1` and so on, one for each
                // product index, or the unboxing cast fails.
                var color = (Color) Application.Current.Resources[$"Color_{i}"];
                var pageNumItemControl = new PageNumItemControl
                {
                    Foreground = new SolidColorBrush(color),
                    PageNumber = productItem.PageNumber.ToString(),
                };
                pageNumArea.Children.Add(pageNumItemControl);
            }
        }

        /// <summary>
        /// 金額エリアを設定
        /// </summary>
        /// <param name="serviceList">サービス情報リスト</param>
        /// <param name="iconInfoList">アイコン情報</param>
        /// <param name="serviceType">サービスタイプ</param>
        /// <param name="showMaxFrameArea">写真最大枚数表示フラグ</param>
        private void SetPriceArea(List<ServiceItem> serviceList, List<IconInfoOfProductSelectPageData> iconInfoList,
            ServiceType serviceType, bool showMaxFrameArea)
        {
            // The grid name is built from the enum name, so HC_A4 looks up `PriceArea_HC_A4`.
            var priceArea = (UniformGrid) FindName($"PriceArea_{serviceType}");
            var serviceItem = serviceList.First(m => m.ServiceId.Equals(serviceType.ToString()));
            var productItemList = serviceItem.ProductList.Select(m => (m.ProductId, m.PageNumber, m.MaxFrame,
                                                                       m.MinFrame, m.Price))
                                             .ToList();

            for (int i = 0; i < productItemList.Count; i++)
            {
                var productItem = productItemList[i];
                var color = (Color) Application.Current.Resources[$"Color_{i}"];
                // When several icons share a ProductId, the first one wins.
                var icon = iconInfoList
                   .FirstOrDefault(m => m.ProductId.Equals(productItem.ProductId));

                // The ProductInfo is what AfterFunction later stores in the album; price and icon
                // stay on the control only. The price format "#,0" adds group separators and no
                // decimals, for example 12345 becomes "12,345".
                var priceItemControl = new PriceItemControl
                {
                    Foreground = new SolidColorBrush(color),
                    Product = new ProductInfo
                    {
                        ServiceId = serviceItem.ServiceId,
                        ProductId = productItem.ProductId,
                        PageNumber = productItem.PageNumber,
                        MaxFrame = productItem.MaxFrame,
                        MinFrame = productItem.MinFrame
                    },
                    Icon = icon != null ? BitmapImageUtil.Create(icon.IconUrl) : null,
                    Price = $"{productItem.Price:#,0}",
                    MaxFrame = productItem.MaxFrame.ToString("d"),
                };
                // Every price item acts as a next button, so clicking it starts the page's
                // next-step flow.
                priceItemControl.Click += BtnNext_Click;
                if (!showMaxFrameArea)
                {
                    // Hidden rather than Collapsed keeps the item's layout space, so the grids
                    // stay aligned.
                    priceItemControl.MaxFrameArea.Visibility = Visibility.Hidden;
                }

                priceArea.Children.Add(priceItemControl);
            }
        }

        /// <summary>
        /// 商品選択エリアをリセットする
        /// </summary>
        public void ResetProductArea()
        {
            ((UniformGrid) FindName(nameof(PageNumArea))).Children.Clear();
            ((UniformGrid) FindName($"PriceArea_{ServiceType.HC_A5}")).Children.Clear();
            ((UniformGrid) FindName($"PriceArea_{ServiceType.HC_A4}")).Children.Clear();
        }

        /// <summary>
        /// アナリティクスにイベントを送信
        /// </summary>
        /// <param name="PageNum">選択された商材の最大ページ数</param>
        public void SendAnalyticsLog(int PageNum, string productId)
        {
            // Known page counts map to button labels ⑩ through ⑭; any other count is logged as the
            // 16-page button.
            switch (PageNum)
            {
                case (int)SelectPageNum.Page_16:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑩", "16ページ説明",productId);
                    break;
                case (int)SelectPageNum.Page_24:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑪", "24ページ説明", productId);
                    break;
                case (int)SelectPageNum.Page_32:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑫", "32ページ説明", productId);
                    break;
                case (int)SelectPageNum.Page_40:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑬", "40ページ説明", productId);
                    break;
                case (int)SelectPageNum.Page_48:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑭", "48ページ説明", productId);
                    break;
                default:
                    FirebaseLogAccessor.Instance.SendButtonTapLog(this.screenId, "⑩", "16ページ説明", productId);
                    break;
            }
        }

        /// <summary>
        /// エラーとしてダイアログを表示して、トップ画面へ遷移する
        /// </summary>
        private void ShowErrorDialogAndReturnTop()
        {
            // The task is fired and not awaited, so callers return before the dialog appears.
            Task.Run(() =>
                {
                    var message = ID007_02;
                    DialogController.Instance.ShowInfoDialog(message, ButtonType.Close);
                    PageController.Instance.MovePage(PageType.Top);
                })
                .ConfigureAwait(false);
        }

        /// <summary>
        /// ページ数
        /// </summary>
        private enum SelectPageNum
        {
            /// <summary>
            /// 16ページ
            /// </summary>
            Page_16 = 16,

            /// <summary>
            /// 24ページ
            /// </summary>
            Page_24 = 24,

            /// <summary>
            /// 32ページ
            /// </summary>
            Page_32 = 32,

            /// <summary>
            /// 40ページ
            /// </summary>
            Page_40 = 40,

            /// <summary>
            /// 48ページ
            /// </summary>
            Page_48 = 48,
        }
    }
}
