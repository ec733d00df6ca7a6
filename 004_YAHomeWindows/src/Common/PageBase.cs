/*
 * Base page for the screens. The constructor hooks Loaded, which sets up the header from the page
 * template and then calls the overridable LoadedHandler, and three mouse handlers that swallow the
 * side buttons. The header's Top and Back buttons are wired once to virtual handlers. These log
 * the tap, may ask for confirmation, run BeforeFunction and then ask PageController to navigate;
 * Next runs AfterFunction first instead. Derived pages override the PageType properties and the
 * hook methods to choose targets or cancel navigation, and LockUI disables the page around an
 * async action.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using YAHomeWindows.Accessor;
using YAHomeWindows.Controller;
using YAHomeWindows.Properties;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.Common
{
    /// <summary>
    /// 各画面の基底クラスです.
    /// </summary>
    public class PageBase : Page, IDisposable
    {
        /// <summary>
        /// 戻る遷移先を取得します.
        /// </summary>
        public virtual PageType BackPageType
        {
            get
            {
                return PageType.None;
            }
        }

        /// <summary>
        /// 現在の遷移画面を取得します.
        /// </summary>
        public virtual PageType CurrentPageType
        {
            get
            {
                return PageType.None;
            }
        }

        /// <summary>
        /// 次の遷移先を取得します.
        /// </summary>
        public virtual PageType NextPageType
        {
            get
            {
                return PageType.None;
            }
        }

        /// <summary>
        /// Becomes true once the header handlers are attached. A later Loaded event, which WPF
        /// raises each time the page re-enters the tree, then does not subscribe them again, which
        /// would fire each click twice.
        /// </summary>
        public bool EventRegistered { get; private set; }

        /// <summary>
        /// 項目にエラーがあるかのフラグ
        /// </summary>
        public bool HasError { get; private set; }

        /// <summary>
        /// 「戻る」ボタンを押したとき確認ダイアログを表示するかどうか
        /// 主にサンプル画面用.
        /// </summary>
        public bool UseConfirmDialog { get; set; }

        /// <summary>
        /// 最小化された時の画面サイズ.
        /// </summary>
        public bool IsLarge { get; set; }
        public string BackButtonCaption { get; set; }

        public Log_ScreenId screenId { get; set; }

        /// <summary>
        /// 各画面の基底クラスのコンストラクタです.
        /// </summary>
        public PageBase()
        {
            YALog.AppLog.Instance.Trace("#### PageBase::PageBase() ####");

            Loaded += PageBase_Loaded;
            MouseDown += PageBase_MouseDown;
            MouseUp += PageBase_MouseUp;
            PreviewMouseUp += PageBase_PreviewMouseUp;
        }

        /// <summary>
        /// 使用中のリソースがあるならば破棄します.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 画面の初期化処理を行います.
        /// </summary>
        public virtual void InitializePage()
        {
        }

        /// <summary>
        /// 画面の再利用時にTOPに戻る際に呼ばれます.
        /// </summary>
        public virtual void ResetPage()
        {
        }

        /// <summary>
        /// 戻る確認ダイアログを表さない画面かどうかを返す
        /// </summary>
        public virtual bool ShowConfirmDialog()
        {
            return true;
        }

        /// <summary>
        /// TOPボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void BtnTopPage_Click(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④", "TOPに戻る");
            var message = Properties.Resources.ID000_13;
            // When the user declines, the method returns and the page stays as it is;
            // BeforeFunction runs only after a Yes.
            if (!DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo))
            {
                return ;
            }
            if (BeforeFunction(sender))
            {
                PageController.Instance.BackPage(PageType.Top);
            }
        }

        /// <summary>
        /// 戻るボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑤", "戻る");
            // Confirmation applies only when UseConfirmDialog is set. The base ShowConfirmDialog
            // returns true, so a page must override it and return false to cancel going back.
            if (UseConfirmDialog)
            {
                if (!ShowConfirmDialog())
                {
                    return;
                }
            }
            if (BeforeFunction(sender))
            {
                PageController.Instance.BackPage(BackPageType);
            }
        }

        /// <summary>
        /// 次へボタンのクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // Next asks for no confirmation and is not wired to any header button here; it
            // navigates only when AfterFunction returns true.
            if (AfterFunction(sender))
            {
                PageController.Instance.NextPage(NextPageType);
            }
        }

        /// <summary>
        /// カートボタンを非表示にするページは以下のメソッドをオーバーライドしてください.
        /// </summary>
        public virtual void HideCartButton()
        {
            YALog.AppLog.Instance.Trace("@@@@ ①PageBase::HideCartButton @@@@");
        }

        /// <summary>
        /// ボタン押下時の実行前処理
        /// </summary>
        public virtual bool BeforeFunction(object sender)
        {
            return true;
        }

        /// <summary>
        /// ボタン押下時の実行前処理
        /// </summary>
        public virtual bool AfterFunction(object sender)
        {
            return true;
        }

        /// <summary>
        /// Page のロードハンドラ
        /// </summary>
        public virtual bool LoadedHandler()
        {
            return true;
        }

        /// <summary>
        /// Hidden keeps the button's layout space, unlike the Collapsed used for the Theme page
        /// below, so the rest of the header does not shift.
        /// </summary>
        public void BackButtonVisibility(bool visible)
        {
            PageHeaderControl header = GetPageHeaderControl();
            if (header != null)
            {
                if (visible)
                    header.BackButton.Visibility = Visibility.Visible;
                else
                    header.BackButton.Visibility = Visibility.Hidden;
            }
        }

        public void EnableBackButton()
        {
            PageHeaderControl header = GetPageHeaderControl();
            if (header != null)
            {
                header.BackButton.Opacity = 1.0;
                header.BackButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// At 0.1 opacity the button stays faintly visible but cannot be clicked, unlike
        /// BackButtonVisibility, which hides it. Like the other header helpers, this does nothing
        /// when the template has no ctlHeader.
        /// </summary>
        public void DisableBackButton()
        {
            PageHeaderControl header = GetPageHeaderControl();
            if (header != null)
            {
                header.BackButton.Opacity = 0.1;
                header.BackButton.IsEnabled = false;
            }
        }

        protected async Task LockUI(Func<Task> action)
        {
            // The page must already have a visual child, as it does after its template is applied.
            // Disabling that first child blocks all input inside it while the action runs.
            var topElement = (UIElement)VisualTreeHelper.GetChild(this, 0);
            // The earlier IsEnabled value is saved and restored rather than set back to true, so a
            // LockUI nested inside another leaves the outer lock in place.
            var enabledTemp = topElement.IsEnabled;
            var oldCursor = Cursor;
            try
            {
                Cursor = Cursors.Wait;
                topElement.IsEnabled = false;
                await action();
            }
            finally
            {
                // This runs even when the action throws, so the page never stays disabled with a
                // wait cursor; the exception still reaches the caller.
                topElement.IsEnabled = enabledTemp;
                Cursor = oldCursor;
            }
        }

        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Trace("#### PageBase_Loaded() ####");
            // The header is set up before LoadedHandler runs, so a derived page can adjust buttons
            // that are already captioned and wired.
            UpdateHeaderArea();
            LoadedHandler();
        }

        private void PageBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // XButton1 and XButton2 are the mouse side buttons. Marking them handled on down, up
            // and preview up keeps them from acting as navigation outside the page's own buttons.
            if (e.ChangedButton == MouseButton.XButton1 || e.ChangedButton == MouseButton.XButton2)
            {
                e.Handled = true;
            }
        }

        private void PageBase_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.XButton1 || e.ChangedButton == MouseButton.XButton2)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike the other two mouse handlers, this one is public and virtual, so a page can
        /// override how it treats side buttons.
        /// </summary>
        public virtual void PageBase_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.XButton1 || e.ChangedButton == MouseButton.XButton2)
            {
                e.Handled = true;
            }
        }

        private PageHeaderControl GetPageHeaderControl()
        {
            // Returns null when the template has no element named ctlHeader, and every caller
            // checks for that; an element of another type makes the cast throw.
            return (PageHeaderControl)Template.FindName("ctlHeader", this);
        }

        private void UpdateHeaderArea()
        {
            PageHeaderControl header = GetPageHeaderControl();
            if (header != null)
            {
                // A null or empty caption keeps the template's own back button text.
                if (!String.IsNullOrEmpty(BackButtonCaption))
                {
                    header.BackButton.Content = BackButtonCaption;
                }

                if (!EventRegistered)
                {
                    header.TopPageButton.Click += BtnTopPage_Click;
                    header.BackButton.Click += BtnBack_Click;

                    // These per-page header changes sit inside the one-time block, so they are
                    // applied on the first load only. Theme removes Back entirely, FolderSelect
                    // shows a resource text in the template's Annotation block, which must exist,
                    // and IOProc removes the Top button.
                    switch (CurrentPageType) {
                        case PageType.Theme:
                            header.BackButton.Visibility = Visibility.Collapsed;
                            break;
                        case PageType.FolderSelect:
                            TextBlock annotation = (TextBlock)Template.FindName("Annotation", this);
                            annotation.Text = Properties.Resources.ID205_07;
                            annotation.Visibility = Visibility.Visible;
                            break;
                        case PageType.IOProc:
                            header.TopPageButton.Visibility = Visibility.Collapsed;
                            break;
                    }
                    EventRegistered = true;
                }
            }
        }
    }
}
