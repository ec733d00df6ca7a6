/*
 * A side drawer menu. SlideIn and SlideOut animate the control's Margin and report the new state
 * through StateChange. The login and logout states show or hide the logout button. The badge
 * methods find the Information menu item by name and toggle its badge. The logout and send-info
 * buttons log a tap and then forward to host events, and the rendering button opens a settings
 * dialog. The storyboards are built in Root_Loaded, so calling SlideIn or SlideOut before the
 * control has loaded would fail on a null storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using YAHomeWindows.Common;
using YAHomeWindows.Service;
using YAHomeWindows.Controller;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// DrawerMenuControl.xaml の相互作用ロジック
    /// </summary>  
    public partial class DrawerMenuControl : UserControl
    {
        /// <summary>
        /// 状態変更時イベントハンドラー
        /// </summary>
        /// <param name="stateType"></param>
        public delegate void StateChangeEventHandler(DrawerStateType stateType);

        /// <summary>
        /// 状態変更時イベント
        /// </summary>
        public event StateChangeEventHandler StateChange;

        /// <summary>
        /// ログアウトボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler LogoutButtonClick;

        /// <summary>
        /// SlideInアニメーション
        /// </summary>
        private Storyboard mSlideInAnimation;

        /// <summary>
        /// SlideOutアニメーション
        /// </summary>
        private Storyboard mSlideOutAnimation;

        /// <summary>
        /// 依存プロパティ：アプリケーションバージョン
        /// </summary>
        public static readonly DependencyProperty ApplicationVersionProperty =
            DependencyProperty.Register(nameof(ApplicationVersion), typeof(string), typeof(DrawerMenuControl), new PropertyMetadata("5.0.0"));

        /// <summary>
        /// 依存プロパティ：アプリケーションバージョン
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                // The registered default text is returned until the host assigns the real
                // application version.
                return (string)GetValue(ApplicationVersionProperty);
            }
            set
            {
                SetValue(ApplicationVersionProperty, value);
            }
        }

        /// <summary>
        /// 端末情報送信ボタンクリック時イベント
        /// </summary>
        public event RoutedEventHandler SendInfoButtonClick;

        /// <summary>
        /// A fixed screen id used by the logout and send-info tap logs.
        /// </summary>
        Log_ScreenId screenId = Log_ScreenId.Top;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DrawerMenuControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ログイン状態にします
        /// </summary>
        public void LoginState()
        {
            // The logout button is offered only while logged in, and LogoutState collapses it so
            // it takes no layout space.
            LogoutButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// ログアウト状態にします
        /// </summary>
        public void LogoutState()
        {
            LogoutButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// バッジを表示します
        /// </summary>
        public void ShowBadge()
        {
            // The lookup name is the enum value's text, so Information becomes "Information". A
            // MenuItemControl with that x:Name must exist in MenuListArea_0's name scope. The as
            // cast combined with ?. makes a missing or differently typed element a silent no-op.
            string name = string.Format("{0}", YAContentType.Information);
            MenuItemControl c = MenuListArea_0.FindName(name) as MenuItemControl;
            c?.ShowBadge();
        }

        /// <summary>
        /// バッジを非表示にします
        /// </summary>
        public void HideBadge()
        {
            string name = string.Format("{0}", YAContentType.Information);
            MenuItemControl c = MenuListArea_0.FindName(name) as MenuItemControl;
            // This mirrors ShowBadge and uses the same name lookup to reach the item's HideBadge.
            c?.HideBadge();
        }

        /// <summary>
        /// メニューを表示します
        /// </summary>
        public void SlideIn()
        {
            // The animation has no target of its own, so Begin(this) applies it to this control's
            // Margin. StateChange fires at once rather than when the animation completes.
            mSlideInAnimation.Begin(this);
            StateChange?.Invoke(DrawerStateType.Open);
        }

        /// <summary>
        /// メニューを非表示にします
        /// </summary>
        public void SlideOut()
        {
            mSlideOutAnimation.Begin(this);
            // The slide-out runs for 0.8 s, twice the length of the slide-in, and Close is
            // reported before it finishes.
            StateChange?.Invoke(DrawerStateType.Close);
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through SlideOut, so listeners get the same Close state change as any
            // other close.
            SlideOut();
        }

        /// <summary>
        /// ログアウトボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LogoutButton_Click(object sender, RoutedEventArgs e)
        {
            YAHomeWindows.Accessor.FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④-1", "ログアウト", null);
            // The original sender, the button, is forwarded here. This differs from the
            // NewAlbumClick and LoginClick events, which pass the control itself.
            LogoutButtonClick?.Invoke(sender, e);
        }

        /// <summary>
        /// 端末情報送信ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendInfoButton_Click(object sender, RoutedEventArgs e)
        {
            YAHomeWindows.Accessor.FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑲", "端末情報送信", null);
            // Only the tap log happens here, and the host's handler does the actual sending.
            SendInfoButtonClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Renderingエミュレーション変更ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenderingButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other buttons, this one sends no tap log and raises no event.
            DialogController.Instance.ShowRenderingSettingDialog();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Root_Loaded(object sender, RoutedEventArgs e)
        {
            // The storyboards are rebuilt on every Loaded, so a control that loads again gets
            // fresh instances.
            mSlideInAnimation = new Storyboard();
            // The margin goes from zero to (250, 0, -250, 0). The negative right margin offsets
            // the left one, so the control moves 250 units right without losing width. EaseOut
            // with exponent 5 covers most of that distance early in the 0.4 s.
            ThicknessAnimation slideInAnimation = new ThicknessAnimation
            {
                Duration = TimeSpan.FromSeconds(0.4),
                From = new Thickness(0, 0, 0, 0),
                To = new Thickness(250, 0, -250, 0),
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut, Exponent = 5 }
            };
            // Only the property is set, so the target comes from the element passed to Begin.
            Storyboard.SetTargetProperty(slideInAnimation, new PropertyPath(Control.MarginProperty));
            mSlideInAnimation.Children.Add(slideInAnimation);

            mSlideOutAnimation = new Storyboard();
            // This reverses the slide-in, returning the margin from (250, 0, -250, 0) to zero with
            // the same easing.
            ThicknessAnimation slideOutAnimation = new ThicknessAnimation
            {
                Duration = TimeSpan.FromSeconds(0.8),
                From = new Thickness(250, 0, -250, 0),
                To = new Thickness(0, 0, 0, 0),
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut, Exponent = 5 }
            };
            Storyboard.SetTargetProperty(slideOutAnimation, new PropertyPath(Control.MarginProperty));
            mSlideOutAnimation.Children.Add(slideOutAnimation);
        }
    }
}
