/*
 * Collects folders in two ways: by drag and drop routed through DragAndDropHelper, or by a
 * multi-select folder dialog opened from the button. Both paths report through FolderDropEvent
 * with a FolderDropEventArgs. While a drag with the Copy effect hovers, the control shows a drag
 * overlay and stops the select button taking hits. Leaving or dropping restores both. Each path
 * shows the wait wall while the event is raised and hides it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.Helper;
using YALog;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.View.Shared
{
    /// <summary>
    /// FolderDropEventの引数
    /// </summary>
    public class FolderDropEventArgs : EventArgs
    {
        /// <summary>
        /// 選択されたフォルダパスリスト
        /// </summary>
        public List<string> FolderPathList { get; }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="folderPathList"></param>
        public FolderDropEventArgs(List<string> folderPathList)
        {
            // The caller's list is stored as given, so handlers see the same list object that the
            // helper or dialog produced.
            FolderPathList = folderPathList;
        }
    }

    /// <summary>
    /// DropAreaControl.xaml の相互作用ロジック
    /// </summary>
    public partial class DropAreaControl : UserControl
    {
        /// <summary>
        /// FolderDropEventハンドラー
        /// </summary>
        /// <param name="e"></param>
        public delegate void FolderDropEventHandler(FolderDropEventArgs e);

        /// <summary>
        /// FolderDropEvent
        /// </summary>
        public event FolderDropEventHandler FolderDropEvent;

        DragAndDropHelper mDragAndDropHelper;

        /// <summary>
        /// A fixed screen id that tags the folder-select tap log.
        /// </summary>
        Log_ScreenId screenId = Log_ScreenId.Folder;

        public DropAreaControl()
        {
            InitializeComponent();

            InitializeControl();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitializeControl()
        {
            mDragAndDropHelper = new DragAndDropHelper();

            // The helper receives this control's drag-over and drop events and reports back
            // through the FolderDragEvent and FolderDropEvent subscribed below.
            PreviewDragOver += mDragAndDropHelper.OnPreviewDragOver;
            Drop += mDragAndDropHelper.OnDrop;
            // PreviewDrop tunnels before the bubbling Drop, so the overlay is hidden before the
            // helper's drop handling starts.
            PreviewDragLeave += DropAreaControl_PreviewDragLeaveOrDrop;
            PreviewDrop += DropAreaControl_PreviewDragLeaveOrDrop;

            mDragAndDropHelper.FolderDragEvent += DragAndDropHelper_FolderDragEvent;
            mDragAndDropHelper.FolderDropEvent += DragAndDropHelper_FolderDropEvent;
        }

        /// <summary>
        /// FolderDragイベント受信処理
        /// </summary>
        /// <param name="e"></param>
        private void DragAndDropHelper_FolderDragEvent(DragEventArgs e)
        {
            // Only the Copy effect turns the overlay on. Any other effect leaves the current
            // overlay state as it is.
            if (e.Effects == DragDropEffects.Copy)
            {
                // コピー可能ならドロップエリアに戻す
                FolderSelectButton.IsHitTestVisible = false;
                DragArea.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// PreviewDragLeaveOrDrop受信処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DropAreaControl_PreviewDragLeaveOrDrop(object sender, DragEventArgs e)
        {
            // The button is restored to hit testing here, undoing the change made during the drag.
            FolderSelectButton.IsHitTestVisible = true;
            DragArea.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// FolderDropイベント受信処理
        /// </summary>
        /// <param name="e"></param>
        private void DragAndDropHelper_FolderDropEvent(FolderDropEventArgs e)
        {
            try
            {
                // The wall is shown before DispatcherUtil.DoEvents and the handlers run. The
                // finally block hides it whether they return or throw.
                WaitWallController.Instance.ShowWaitWall();
                DispatcherUtil.DoEvents();

                List<string> folderList = e.FolderPathList;
                AppLog.Instance.Trace("D&D経由：フォルダパスリスト >>>");

                OnFolderDropEvent(folderList);
            }
            finally
            {
                WaitWallController.Instance.HideWaitWall();
            }
        }

        /// <summary>
        /// フォルダ選択ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WaitWallController.Instance.ShowWaitWall();

                // The tap is logged before the dialog opens, so a dialog the user cancels is still
                // counted.
                FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑧", "フォルダ選択ボタン");

                // The dialog result goes through the same OnFolderDropEvent as the drag path, so
                // subscribers handle both sources alike.
                List<string> folderList = FolderDialogUtil.SelectFolder(multiSelect: true);
                AppLog.Instance.Trace("フォルダ選択ダイアログ経由：フォルダパスリスト >>>");

                OnFolderDropEvent(folderList);
            }
            finally
            {
                WaitWallController.Instance.HideWaitWall();
            }
        }

        /// <summary>
        /// フォルダ選択イベント送信処理
        /// </summary>
        /// <param name="folderList"></param>
        private void OnFolderDropEvent(List<string> folderList)
        {
            // Each call wraps the list in new event args. With no subscriber the ?. operator makes
            // this a no-op.
            FolderDropEvent?.Invoke(new FolderDropEventArgs(folderList));
        }
    }
}
