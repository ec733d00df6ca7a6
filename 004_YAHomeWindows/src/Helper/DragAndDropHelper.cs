/*
 * Filters Windows drag-and-drop payloads down to folders. The preview handler chooses the drag
 * effect, and the drop handler keeps only directory paths, stores them in FolderPathList and
 * raises FolderDropEvent with them.
 */
using System.Windows;
using System.Collections.Generic;
using System.IO;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.Helper
{
    public class DragAndDropHelper
    {
        public delegate void FolderDragEventHandler(DragEventArgs e);
        public delegate void FolderDropEventHandler(FolderDropEventArgs e);
        public event FolderDragEventHandler FolderDragEvent;
        public event FolderDropEventHandler FolderDropEvent;

        public List<string> FolderPathList { get; private set; }

        public void OnPreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] paths = (string[])e.Data.GetData(DataFormats.FileDrop);

                // Starts as None, so the drop is refused unless some path is not an existing file;
                // one folder among several files is enough to show Copy.
                e.Effects = DragDropEffects.None;

                //ドラッグされたフォルダが存在すれば受け入れる
                foreach(string path in paths)
                {
                    if (!File.Exists(path))
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            // Subscribers see the effect already chosen.
            FolderDragEvent?.Invoke(e);
            e.Handled = true;

            return;
        }

        public void OnDrop(object sender, DragEventArgs e)
        {
            string[] dropItemList = (e.Data.GetData(DataFormats.FileDrop)) as string[];

            // A payload that is not a file drop leaves FolderPathList unchanged and raises no
            // event.
            if (dropItemList == null)
            {
                return;
            }

            List<string> folderList = CheckFolderList(dropItemList);
            // Replaced on each drop, so it may hold an empty list.
            FolderPathList = folderList;

            YALog.AppLog.Instance.Trace(string.Format("Folder Path List:{0}", string.Join(", ", folderList)));
            FolderDropEvent?.Invoke(new FolderDropEventArgs(folderList));
        }

        private List<string> CheckFolderList(string[] dropItemList)
        {
            List<string> folderList = new List<string>();
            foreach(string path in dropItemList)
            {
                DirectoryInfo info = new DirectoryInfo(path);

                // Tests the Directory flag bit, so files are skipped while the order of the
                // dropped paths is kept.
                if ((info.Attributes & FileAttributes.Directory) != 0)
                {
                    folderList.Add(path);
                }
            }

            return folderList;
        }
    }
}
