using System;
using System.Windows.Interop;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// JavaScriptからバインドするオブジェクト
    /// </summary>
    public class CefBoundObject
    {
        /// <summary>
        /// 通知イベント
        /// </summary>
        public event Action<string> ScriptNotify;

        /// <summary>
        /// JavaScriptからコールされ、ScriptNotifyイベントを発生させる
        /// </summary>
        /// <param name="notifyString"></param>
        public void Notify(string notifyString)
        {
            // Runs on whatever thread calls it from script; with no subscribers, nothing happens.
            this.ScriptNotify?.Invoke(notifyString);
        }
    }
}
