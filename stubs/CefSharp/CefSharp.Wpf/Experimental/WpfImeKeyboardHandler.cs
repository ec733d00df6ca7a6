// Stand-in for CefSharp.Wpf.Experimental's WpfImeKeyboardHandler: the keyboard handler that the
// browser control hands its key events to. Without an engine the base handling does nothing.
using System.Windows.Input;

namespace CefSharp.Wpf.Experimental
{
    public class WpfImeKeyboardHandler : IWpfKeyboardHandler
    {
        protected ChromiumWebBrowser owner;

        public WpfImeKeyboardHandler(ChromiumWebBrowser owner)
        {
            this.owner = owner;
        }

        public virtual void HandleKeyPress(KeyEventArgs e)
        {
        }
    }
}
