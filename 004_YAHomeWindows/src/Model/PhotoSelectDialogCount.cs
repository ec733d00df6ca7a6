/*
 * Bindable counters for the photo selection dialog, used through INotifyPropertyChanged. Each of
 * the four int properties starts at 0. A setter stores a new value and raises PropertyChanged with
 * its own name only when the value actually differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using YAHomeWindows.Common;

namespace YAHomeWindows.Model
{
    public class PhotoSelectDialogCount : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's property name, so setters call this
        /// without an argument. With no subscribers, nothing happens.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _selectedImageCount = 0;

        public int SelectedImageCount
        {
            get
            {
                return this._selectedImageCount;
            }
            set
            {
                // The equality guard suppresses redundant notifications. Setting 3 when the count
                // is already 3 returns without raising the event.
                if (this._selectedImageCount == value)
                {
                    return;
                }
                this._selectedImageCount = value;
                RaisePropertyChanged();
            }
        }

        private int _totalImageCount = 0;
        /// <summary>
        /// Same store-then-notify pattern as SelectedImageCount.
        /// </summary>
        public int TotalImageCount
        {
            get
            {
                return this._totalImageCount;
            }
            set
            {
                if (this._totalImageCount == value)
                {
                    return;
                }
                this._totalImageCount = value;
                RaisePropertyChanged();
            }
        }

        private int _totalSelectedImageCount = 0;
        public int TotalSelectedImageCount
        {
            get
            {
                return this._totalSelectedImageCount;
            }
            set
            {
                if (this._totalSelectedImageCount == value)
                {
                    return;
                }
                this._totalSelectedImageCount = value;
                RaisePropertyChanged();
            }
        }

        private int _maxImageCount = 0;

        /// <summary>
        /// No check ties this to the other counts; values are stored as given.
        /// </summary>
        public int MaxImageCount
        {
            get
            {
                return this._maxImageCount;
            }
            set
            {
                if (this._maxImageCount == value)
                {
                    return;
                }
                this._maxImageCount = value;
                RaisePropertyChanged();
            }
        }
    }
}
