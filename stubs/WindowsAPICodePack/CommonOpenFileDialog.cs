// Replacement for Windows API Code Pack's CommonOpenFileDialog: the members the program uses,
// shown through WPF's Microsoft.Win32.OpenFileDialog.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonFileDialogFilter
    {
        public string DisplayName { get; set; }

        public Collection<string> Extensions { get; } = new Collection<string>();

        /// <summary>
        /// extensionList: extensions separated by ',' or ';', with or without "*." (e.g. "*.jpg,*.jpeg")
        /// </summary>
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            foreach (string ext in extensionList.Split(',', ';'))
            {
                string e = ext.Trim().TrimStart('*', '.');
                if (e.Length > 0)
                {
                    Extensions.Add(e);
                }
            }
        }

        /// <summary>
        /// "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg" as OpenFileDialog.Filter takes it
        /// </summary>
        internal string ToFilterString()
        {
            string patterns = string.Join(";", Extensions.Select(e => "*." + e));
            return $"{DisplayName} ({patterns})|{patterns}";
        }
    }

    public class CommonOpenFileDialog
    {
        public string Title { get; set; }

        public bool Multiselect { get; set; }

        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();

        public IEnumerable<string> FileNames { get; private set; } = new string[0];

        public CommonOpenFileDialog(string title)
        {
            Title = title;
        }

        public CommonFileDialogResult ShowDialog()
        {
            // Shows WPF's OpenFileDialog with each filter's ToFilterString joined by '|', whereas
            // the library drives the shell's common file dialog directly.
            var dlg = new Win32.OpenFileDialog
            {
                Title = Title,
                Multiselect = Multiselect,
                Filter = string.Join("|", Filters.Select(f => f.ToFilterString())),
            };
            if (dlg.ShowDialog() == true)
            {
                FileNames = dlg.FileNames;
                return CommonFileDialogResult.Ok;
            }
            return CommonFileDialogResult.Cancel;
        }
    }
}
