/*
 * A small pop-up menu control with edit, copy, share and delete buttons. Each button handler hides
 * the control first and then raises the matching public event with the original routed arguments,
 * so the host decides what the action does. The constructor may replace the share button's label
 * with a retailer-specific resource string, and the host can dim and disable that button with the
 * two share methods.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.ViewModel;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for BalloonTipControl.xaml
    /// </summary>
    public partial class BalloonTipControl : UserControl
    {
        public event RoutedEventHandler EditButtonClick;
        public event RoutedEventHandler CopyButtonClick;
        public event RoutedEventHandler ShareButtonClick;
        public event RoutedEventHandler DeleteButtonClick;

        public BalloonTipControl()
        {
            InitializeComponent();

            var retailerId = RetailerInfoDataAccessor.Instance.RetailerId;
            // Only retailer id 9 gets a different label. For it the resource key becomes
            // "ID201_19_9", and every other id keeps the label set in the XAML.
            if (retailerId == 9)
            {
                var key = String.Format("ID201_19_{0}", retailerId);
                ShareButton.Content =
                    YAHomeWindows.Properties.Resources.ResourceManager.GetString(key);
            }
        }

        public void EnableShareButton()
        {
            ShareButton.Opacity = 1;
            ShareButton.IsEnabled = true;
        }

        public void DisableShareButton()
        {
            // Opacity 0.3 gives the disabled look, and EnableShareButton restores it to 1.
            ShareButton.Opacity = 0.3;
            ShareButton.IsEnabled = false;
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // The control is hidden before the event is raised, so a handler that shows it again
            // or opens a dialog is not undone afterwards.
            Visibility = Visibility.Hidden;
            EditButtonClick?.Invoke(this, e);
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            CopyButtonClick?.Invoke(this, e);
        }

        private void ShareButton_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            ShareButtonClick?.Invoke(this, e);
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
            DeleteButtonClick?.Invoke(this, e);
        }
    }
}
