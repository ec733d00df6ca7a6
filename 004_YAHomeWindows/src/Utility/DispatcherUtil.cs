/*
 * Lets the current dispatcher drain its queued work by running a nested frame until a
 * Background-priority callback runs.
 */
using System.Windows.Threading;

namespace YAHomeWindows.Utility
{
    public class DispatcherUtil
    {
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperationCallback callback = delegate (object obj)
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            };

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, callback, frame);
            // Blocks here while higher-priority items run; the callback then clears Continue and
            // PushFrame returns.
            Dispatcher.PushFrame(frame);
        }
    }
}
