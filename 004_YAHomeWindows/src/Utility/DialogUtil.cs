/*
 * Opens standard selection dialogs and returns the chosen paths as a list, which is empty when the
 * user cancels or an error occurs. FolderDialogUtil uses the WinForms folder browser and returns
 * at most one folder. FileDialogUtil shows a multi-select dialog for image files and makes sure it
 * runs on the WPF UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using YAHomeWindows.Properties;

namespace YAHomeWindows.Utility
{
    /// <summary>
    /// フォルダダイアログユーティリティ
    /// </summary>
    public class FolderDialogUtil
    {
        /// <summary>
        /// フォルダの選択ダイアログを開く
        /// </summary>
        /// <returns>パス</returns>
        public static List<string> SelectFolder(bool multiSelect = true)
        {
            var folderPaths = new List<string>();
            try
            {
                // Browsing starts in the user's Pictures folder, and the new-folder button is
                // hidden.
                var myPictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                var folderBrowserDialog = new FolderBrowserDialog
                {
                    ShowNewFolderButton = false,
                    SelectedPath = myPictures,
                };
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    folderPaths.Add(folderBrowserDialog.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the list returned after one is empty.
                YALog.AppLog.Instance.Error(ex);
            }
            return folderPaths;
        }
    }

    /// <summary>
    /// ファイルダイアログのユーティリティクラス
    /// </summary>
    public class FileDialogUtil
    {
        /// <summary>
        /// ファイル選択ダイアログを開く
        /// </summary>
        /// <returns>ファイル一覧</returns>
        public static List<string> SelectFiles()
        {
            var selectedPaths = new List<string>();
            try
            {
                // The dialog has to run on the WPF UI thread. A call from any other thread
                // re-enters SelectFiles through a synchronous Dispatcher.Invoke, and the closure
                // carries the resulting list back.
                if (System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    var dlg = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog(YAHomeWindows.Properties.Resources.ID304_15)
                    {
                        Multiselect = true,
                    };
                    // Each filter lists its extensions separated by commas, and JPEG, TIFF and BMP
                    // are offered in that order.
                    dlg.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter("JPEG", "*.jpg,*.jpeg,*.jpe"));
                    dlg.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter("TIFF", "*.tif,*.tiff"));
                    dlg.Filters.Add(new Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter("BMP", "*.bmp"));

                    //リストに追加
                    if (dlg.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                    {
                        selectedPaths = dlg.FileNames.ToList();
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        () =>
                    {
                        selectedPaths = SelectFiles();
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors from either branch are logged, and the list collected so far, normally
                // empty, is returned.
                YALog.AppLog.Instance.Error(ex);
            }
            return selectedPaths;
        }
    }
}
