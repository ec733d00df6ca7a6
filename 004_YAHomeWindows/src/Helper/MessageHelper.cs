/*
 * Shows a MessageWindow as a modal dialog, either as a plain notice or as a two-button
 * confirmation that returns the user's choice. The window is disposed as soon as the dialog
 * closes.
 */
using System.Windows;
using YAHomeWindows.View.Windows;

namespace YAHomeWindows.Helper
{
    public static class MessageHelper
    {

        public static void ShowModal(string message)
        {
            using (MessageWindow window = new MessageWindow())
            {
                // Only the message text is set; the title and buttons keep their window defaults.
                window.Message.Text = message;
                window.ShowModalDialog();
            }
        }

        public static bool ShowConfirm(string message, string title, string negativeText, string positiveText,
            Window owner = null)
        {
            bool result = false;

            using (MessageWindow window = new MessageWindow())
            {
                // With no owner, the window is shown without an owner window.
                if (owner != null)
                {
                    window.Owner = owner;
                }
                
                window.Title = title;
                // ShowModal leaves this button as the window has it; the confirmation sets it
                // Visible so both choices show.
                window.NegativeButton.Visibility = Visibility.Visible;
                window.NegativeButton.Content = negativeText;
                window.PositiveButton.Content = positiveText;
                window.Message.Text = message;

                // The result is read inside the using block, before the window is disposed.
                result = window.ShowModalDialog();
            }

            return result;
        }

    }
}
