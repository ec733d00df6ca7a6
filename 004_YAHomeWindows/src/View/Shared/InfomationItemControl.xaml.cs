/*
 * One row of the information list, showing a formatted start date and a caption. When a link
 * address exists, clicking the row opens it. The constructor takes the raw values and the screen
 * id used for tap logging. A click logs the tap and opens the address. Only when a host has
 * subscribed to Click does it also hide the badge in the saved user settings and raise the event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YAHomeWindows.ViewModel;


namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// Interaction logic for InfomationItemControl.xaml
    /// </summary>
    public partial class InfomationItemControl : UserControl
    {
        /// <summary>
        /// The default texts are placeholders shown until the constructor sets real values.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = 
            DependencyProperty.Register(
            "Caption",
            typeof(string),
            typeof(InfomationItemControl),
            new PropertyMetadata("キャプション"));

        public static readonly DependencyProperty StartDateProperty = 
            DependencyProperty.Register(
            "StartDate",
            typeof(string),
            typeof(InfomationItemControl),
            new PropertyMetadata("YYYY.MM.DD"));

        public event RoutedEventHandler Click;

        public string RedirectUrl { get; set; }

        /// <summary>
        /// The screen id passed through to the tap log, so the same control reports whichever
        /// screen it sits on.
        /// </summary>
        private Log_ScreenId screenId;

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public string StartDate
        {
            get { return (string)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }
        public InfomationItemControl(string startDate, string caption, string redirectUrl, Log_ScreenId screenId)
        {
            InitializeComponent();

            // The input is parsed with the hyphen date format and then written with dots and no
            // zero padding, so month 03 and day 05 appear as 3.5.
            DateTime start = DateTimeUtil.ToDateTime(startDate, DateFormatType.Hyphen);
            StartDate = start.ToString("yyyy.M.d");
            Caption = caption;
            RedirectUrl = redirectUrl;
            this.screenId = screenId;

            // With no address the link is disabled and loses its underline, so
            // InfomationLink_Click cannot fire for this row.
            if (String.IsNullOrEmpty(redirectUrl))
            {
                DisableHyperlink();
            }
        }

        public void DisableHyperlink()
        {
            InfomationLink.IsEnabled = false;
            InfomationLink.TextDecorations = null;
        }

        private void InfomationLink_Click(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑧", "お知らせ欄", RedirectUrl);

            // The address is opened before any badge change, whether or not Click has a
            // subscriber.
            ProcessUtil.Navigate(RedirectUrl);

            // The badge is hidden and the settings saved only when a listener exists. The event is
            // raised after the save.
            if (Click != null)
            {
                UserSettingsAccessor.Instance.Settings.Badge.Visible = false;
                UserSettingsAccessor.Instance.Save();

                Click(this, e);
            }
        }
    }
}
