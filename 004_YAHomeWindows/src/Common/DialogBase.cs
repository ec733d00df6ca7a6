/*
 * Provides the shared base for in-window dialogs, which are shown and hidden by switching their
 * own Visibility, with IsOpen tracking that state. Buttons in a derived dialog's XAML fire the
 * three static RoutedCommands, whose bindings call the virtual action handlers. Each handler
 * records IsPositiveAction and calls HideDialog, which clears IsOpen and so ends the wait in
 * ShowModalDialog or ShowModalDialogAsync. Before each show, UpdateButtonArea turns
 * DialogButtonType into button texts and finds the buttons by name. DialogResult is only read
 * here, so derived classes or callers set its value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using YALog;
using YAHomeWindows.Properties;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Common
{
    /// <summary>
    /// アプリ汎用のダイアログのベース
    /// 
    /// 汎用化の理由は以下
    /// ① 今後どのようなダイアログができるかわからない
    /// ② ダイアログで実装すべきロジックをすべて同じClassから継承させる。インスタンスが分かれたとしてもウィンドウは共同で使用されるので一緒のClassから継承したほうがよい
    /// 
    /// ※DataContext、DataBindingは使用しない
    /// </summary>
    public class DialogBase : UserControl
    {
        #region[プロパティ]
        /// <summary>
        /// Negativeボタンテキスト
        /// </summary>
        public string NegativeText { get; set; }

        /// <summary>
        /// Neutralボタンテキスト
        /// </summary>
        public string NeutralText { get; set; }

        /// <summary>
        /// Positiveボタンテキスト
        /// </summary>
        public string PositiveText { get; set; }

        /// <summary>
        /// ダイアログのボタン構成タイプ
        /// </summary>
        public ButtonType DialogButtonType { get; set; }

        /// <summary>
        /// 右上の×ボタンを表示するか否か
        /// </summary>
        public bool UseCloseButton { get; set; }

        /// <summary>
        /// 何らかの処理を実行したとき、trueとする。
        /// </summary>
        public bool DialogResult { get; set; }

        /// <summary>
        /// NeutralAction、NegativeActionのとき、trueを返却する
        /// </summary>
        public bool IsNeutralAction
        {
            // True only when DialogResult has been set and the positive button was not the last
            // one pressed. Since the handlers here never set DialogResult, a plain Negative or
            // Neutral press gives false unless something else sets it.
            get { return DialogResult && !IsPositiveAction; }
        }

        /// <summary>
        /// PositiveActionのとき、trueを返却する
        /// </summary>
        public bool IsPositiveAction { get; set; }

        /// <summary>
        /// ダイアログが開いている状態か否か
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// ボタン長さ
        /// </summary>
        public int ButtonWidth { get; set; } = 240;

        #endregion

        #region[プロパティ(Dependency Property)]
        // Using a DependencyProperty as the backing store for Title.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(DialogBase), new PropertyMetadata("タイトル"));

        /// <summary>
        /// Backed by TitleProperty so XAML in derived dialogs can style, bind or animate it; until
        /// set, it reads the placeholder default from the property metadata.
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        #endregion

        #region[プロパティ(RoutedCommand)]
        //----------------------------
        //プロパティ(RoutedCommand)
        //----------------------------
        public static readonly RoutedCommand NegativeAction = new RoutedCommand("NegativeAction", typeof(DialogBase));
        /// <summary>
        /// The commands are static and shared by every dialog instance. A button using one raises
        /// it as a routed command, and the binding added in InitializeDialog on the enclosing
        /// DialogBase handles it.
        /// </summary>
        public static readonly RoutedCommand NeutralAction = new RoutedCommand("NeutralAction", typeof(DialogBase));
        public static readonly RoutedCommand PositiveAction = new RoutedCommand("PositiveAction", typeof(DialogBase));
        #endregion

        #region [メソッド]

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogBase()
        {
            // A call with no arguments resolves to this constructor, not to the one with an
            // optional parameter, so DialogButtonType stays at its enum default here instead of
            // YesNo.
            AppLog.Instance.Trace("#### DialogBase::DialogBase()");
            InitializeDialog();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DialogBase(ButtonType buttonType = ButtonType.YesNo)
        {
            AppLog.Instance.Trace("#### DialogBase::DialogBase(*** 引数あり ***)");
            InitializeDialog();
            // Assigned after InitializeDialog, which does not read the button type; the value is
            // first used when Loaded or a Show method calls UpdateButtonArea.
            this.DialogButtonType = buttonType;
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        public void ShowDialog()
        {
            AppLog.Instance.Trace("++++++++++++++++++++++++++++ ShowDialog STR");
            // Button texts are refreshed on every show, so a DialogButtonType changed after
            // loading takes effect. Unlike the modal versions, this method returns at once.
            UpdateButtonArea();
            this.IsOpen = true;
            this.Visibility = Visibility.Visible;
            AppLog.Instance.Trace("++++++++++++++++++++++++++++ ShowDialog END");
        }

        /// <summary>
        /// ダイアログを表示する
        /// 表示して、使用者がボタンを押下するまでモーダル表示する
        /// </summary>
        /// <returns></returns>
        public bool ShowModalDialog()
        {
            AppLog.Instance.Trace("############################ ShowModalDialog STR");
            UpdateButtonArea();
            this.IsOpen = true;
            this.Visibility = Visibility.Visible;
            // Blocks the calling thread until IsOpen turns false, sleeping 10 ms between passes.
            // DispatcherUtil.DoEvents runs on each pass so that, while this thread is held, other
            // work queued on it still gets a chance to run and close the dialog.
            while (IsOpen)
            {
                System.Threading.Thread.Sleep(10);
                DispatcherUtil.DoEvents();
            }
            AppLog.Instance.Trace($"############################ ShowModalDialog END DialogResult:{DialogResult}");
            return DialogResult;
        }

        /// <summary>
        /// ダイアログを表示する
        /// 表示して、使用者がボタンを押下するまでモーダル（モードレス）表示する
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool> ShowModalDialogAsync()
        {
            AppLog.Instance.Start("++++++++++++++++++++++++++++ ShowModalDialogAsync STR");
            UpdateButtonArea();
            this.IsOpen = true;
            this.Visibility = Visibility.Visible;

            // The polling runs on a thread-pool thread, so the UI thread stays free to handle the
            // button commands during the await. The method resumes on the caller's context once
            // IsOpen is false.
            await System.Threading.Tasks.Task.Run(() =>
            {
                while (IsOpen)
                {
                    System.Threading.Thread.Sleep(10);
                }
            });
            AppLog.Instance.End($"++++++++++++++++++++++++++++ ShowModalDialogAsync END DialogResult:{DialogResult}");
            return DialogResult;
        }

        /// <summary>
        /// ダイアログを破棄する
        /// </summary>
        public void HideDialog()
        {
            AppLog.Instance.Trace("############################ HideDialog");
            // Clearing IsOpen is what lets ShowModalDialog and ShowModalDialogAsync return;
            // changing Visibility alone does not end their loops.
            this.IsOpen = false;
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// DialogBaseの初期化
        /// </summary>
        private void InitializeDialog()
        {
            // Loaded re-applies the button layout once the named buttons from the derived XAML
            // exist. The control starts Collapsed so nothing shows before a Show method is called.
            this.Loaded += DialogBase_Loaded;
            this.Visibility = Visibility.Collapsed;

            this.CommandBindings.Add(new CommandBinding(NegativeAction, (s, e) =>
            {
                NegativeActionHandler();
            }, (s, e) =>
            {
                // CanExecute is always true, so the command system never disables the commanded
                // buttons.
                e.CanExecute = true;
            }));

            this.CommandBindings.Add(new CommandBinding(NeutralAction, (s, e) =>
            {
                NeutralActionHandler();
            }, (s, e) =>
            {
                e.CanExecute = true;
            }));

            this.CommandBindings.Add(new CommandBinding(PositiveAction, (s, e) =>
            {
                PositiveActionHandler();
            }, (s, e) =>
            {
                e.CanExecute = true;
            }));
        }

        /// <summary>
        /// 左ボタン（Negative）押下のハンドラ
        /// </summary>
        public virtual void NegativeActionHandler()
        {
            // An override that calls neither the base handler nor HideDialog leaves IsOpen true,
            // and a waiting ShowModalDialog or ShowModalDialogAsync never returns.
            AppLog.Instance.Trace("■■■■ Negative Action");
            this.IsPositiveAction = false;
            HideDialog();
        }

        /// <summary>
        /// 真ん中ボタン（Neutral）押下のハンドラ
        /// </summary>
        public virtual void NeutralActionHandler()
        {
            AppLog.Instance.Trace("□■□■ NeutralAction");
            this.IsPositiveAction = false;
            HideDialog();
        }

        /// <summary>
        /// 右ボタン（Positive）押下のハンドラ
        /// </summary>
        public virtual void PositiveActionHandler()
        {
            AppLog.Instance.Trace("□□□□ Positive Action");
            // Only this handler sets IsPositiveAction to true and the other two clear it, so it
            // reflects the last handler that ran.
            this.IsPositiveAction = true;
            HideDialog();
        }

        /// <summary>
        /// Windows毎のボタン配置切り替え
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            AppLog.Instance.Trace("#### DialogBase_Loaded() >>>>>>>>>>");
            UpdateButtonArea();
        }

        /// <summary>
        /// ボタン表示を更新する
        /// Loadedのタイミングと、ShowDialogのタイミングで呼ばれる
        /// </summary>
        public void UpdateButtonArea()
        {
            // FindName returns null when the derived XAML has no element with that name, and that
            // button is skipped below. An element with that name that is not a Button makes the
            // cast throw.
            Button btnNegative = (Button)FindName("btnNegative");
            Button btnNeutral = (Button)FindName("btnNeutral");
            Button btnPositive = (Button)FindName("btnPositive");
            Button btnClose = (Button)FindName("btnClose");

            // Negative and Neutral texts are cleared on every call, and every listed case sets
            // PositiveText, so texts a caller assigns before showing are replaced by the ones
            // chosen here. A type with no case keeps the previous PositiveText.
            this.NegativeText = string.Empty;
            this.NeutralText = string.Empty;
            switch (this.DialogButtonType)
            {
                // Example: OK leaves Negative and Neutral empty, so only the Positive button is
                // shown, with the OK text.
                case ButtonType.OK:
                    this.NegativeText = string.Empty;
                    this.PositiveText = Properties.Resources.ID301_05; // OKボタンテキスト
                    break;

                case ButtonType.Close:
                    this.NegativeText = string.Empty;
                    this.PositiveText = Properties.Resources.ID301_11; // 閉じるボタンテキスト
                    break;

                // AppClose is the only type that fills all three texts, so all three buttons
                // appear.
                case ButtonType.AppClose:
                    this.NegativeText = Properties.Resources.ID301_08; // 終了しないボタンテキスト
                    this.NeutralText = Properties.Resources.ID301_13;  // 最小化ボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_14; // 終了するボタンテキスト
                    break;

                case ButtonType.OKCancel:
                    this.NegativeText = Properties.Resources.ID301_06; // キャンセルボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_05; // OKボタンテキスト
                    break;

                case ButtonType.LoginCancel:
                    this.NegativeText = Properties.Resources.ID301_06; // キャンセルボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_09; // ログインボタンテキスト
                    break;

                case ButtonType.YesNo:
                    this.NegativeText = Properties.Resources.ID301_08; // いいえボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_07; // はいボタンテキスト
                    break;
                case ButtonType.YesLater:
                    this.NegativeText = Properties.Resources.ID301_10; // あとでボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_07; // はいボタンテキスト
                    break;

                case ButtonType.CoverSelect:
                    this.NegativeText = string.Empty; // なし
                    this.PositiveText = Properties.Resources.ID302_01; // 表紙を選ぶボタンテキスト
                    break;

                // SemiAutoSelect and ManualSelect differ only in the Neutral button, which only
                // ManualSelect shows.
                case ButtonType.SemiAutoSelect:
                    this.NegativeText = string.Empty; // なし
                    this.NeutralText = string.Empty;  // なし
                    this.PositiveText = Properties.Resources.ID304_13; // 決定ボタンテキスト
                    break;

                case ButtonType.ManualSelect:
                    this.NegativeText = string.Empty; // なし
                    this.NeutralText = Properties.Resources.ID304_12; // お任せボタンテキスト
                    this.PositiveText = Properties.Resources.ID304_13; // 決定ボタンテキスト
                    break;

                case ButtonType.RetryCancel:
                    this.NegativeText = Properties.Resources.ID301_06; // キャンセルボタンテキスト
                    this.PositiveText = Properties.Resources.ID301_12; // 再試行ボタンテキスト
                    break;

                case ButtonType.LoginContinue:
                    this.NegativeText = Properties.Resources.ID301_15; // ゲストで続けるテキスト
                    this.PositiveText = Properties.Resources.ID301_09; // ログインボタンテキスト
                    break;

                case ButtonType.Retry:
                    this.NegativeText = string.Empty; // なし
                    this.PositiveText = Properties.Resources.ID301_12;// 再試行ボタンテキスト
                    break;

                case ButtonType.OverWriteNoOverWrite:
                    this.NegativeText = Properties.Resources.ID308_04; // 上書きしないボタンテキスト
                    this.PositiveText = Properties.Resources.ID308_03; // 上書きするボタンテキスト
                    break;
            }

            if (btnNegative != null)
            {
                // An empty text hides the button, so the visible buttons follow directly from the
                // texts set above.
                if (string.IsNullOrEmpty(this.NegativeText))
                {
                    btnNegative.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnNegative.Content = this.NegativeText;
                    btnNegative.Visibility = Visibility.Visible;
                }
            }

            if (btnNeutral != null)
            {
                if (string.IsNullOrEmpty(this.NeutralText))
                {
                    btnNeutral.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnNeutral.Content = this.NeutralText;
                    btnNeutral.Visibility = Visibility.Visible;
                }
            }

            if (btnPositive != null)
            {
                if (string.IsNullOrEmpty(this.PositiveText))
                {
                    btnPositive.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnPositive.Content = this.PositiveText;
                    btnPositive.Visibility = Visibility.Visible;
                }
            }

            // The close button is only ever made visible here. When UseCloseButton is false, its
            // visibility is left as the XAML or an earlier call set it.
            if (btnClose != null && this.UseCloseButton)
            {
                btnClose.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
