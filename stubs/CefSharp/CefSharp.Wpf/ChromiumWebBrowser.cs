// Stand-in for CefSharp.Wpf's ChromiumWebBrowser: a plain WPF control with no browser engine.
// It keeps its address, becomes "initialized" once loaded into a window, and for every address
// it loads raises LoadingStateChanged (loading, then loaded) off the UI thread as CefSharp does,
// so that windows waiting on those events go on. Scripts are not run: they are answered with a
// not-successful JavascriptResponse.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CefSharp.Wpf
{
    public interface IWpfKeyboardHandler
    {
        void HandleKeyPress(KeyEventArgs e);
    }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public static readonly DependencyProperty IsBrowserInitializedProperty =
            DependencyProperty.Register(nameof(IsBrowserInitialized), typeof(bool), typeof(ChromiumWebBrowser),
                new PropertyMetadata(false, (d, e) => ((ChromiumWebBrowser)d).IsBrowserInitializedChanged?.Invoke(d, e)));

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        private readonly Browser mBrowser;

        private string mAddress;

        private bool mDisposed;

        public ChromiumWebBrowser() : this(null)
        {
        }

        public ChromiumWebBrowser(string address)
        {
            mAddress = address;
            mBrowser = new Browser(this);
            Loaded += (s, e) =>
            {
                if (!IsBrowserInitialized && !mDisposed)
                {
                    SetValue(IsBrowserInitializedProperty, true);
                    if (!string.IsNullOrEmpty(mAddress))
                    {
                        Load(mAddress);
                    }
                }
            };
        }

        public bool IsBrowserInitialized
        {
            get { return (bool)GetValue(IsBrowserInitializedProperty); }
        }

        /// <summary>
        /// Setting it loads the address, or keeps it for when the browser is initialized.
        /// </summary>
        public string Address
        {
            get { return mAddress; }
            set
            {
                mAddress = value;
                if (IsBrowserInitialized)
                {
                    Load(value);
                }
            }
        }

        /// <summary>
        /// No script context exists without an engine.
        /// </summary>
        public bool CanExecuteJavascriptInMainFrame
        {
            get { return false; }
        }

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new ObjectRepository();

        public IContextMenuHandler MenuHandler { get; set; }

        public IWpfKeyboardHandler WpfKeyboardHandler { get; set; }

        public BrowserSettings BrowserSettings { get; } = new BrowserSettings();

        public double ZoomLevel { get; private set; }

        public void Load(string url)
        {
            if (mDisposed)
            {
                return;
            }
            mAddress = url;
            mBrowser.Frame.Url = url;
            Task.Run(() =>
            {
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(mBrowser, true));
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(mBrowser, false));
            });
        }

        public IBrowser GetBrowser()
        {
            return mBrowser;
        }

        public IFrame GetMainFrame()
        {
            return mBrowser.MainFrame;
        }

        public Task<JavascriptResponse> EvaluateScriptAsync(string script)
        {
            return Task.FromResult(new JavascriptResponse { Success = false, Message = "No browser engine: the script was not run." });
        }

        /// <summary>
        /// The script is dropped here, whereas CefSharp runs it in the main frame without waiting
        /// for a result.
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        /// <summary>
        /// Only stores the level here; CefSharp also applies it to the page through the browser
        /// host.
        /// </summary>
        public void SetZoomLevel(double zoomLevel)
        {
            ZoomLevel = zoomLevel;
        }

        /// <summary>
        /// Opens nothing here; CefSharp opens a DevTools window for the browser.
        /// </summary>
        public void ShowDevTools()
        {
        }

        /// <summary>
        /// Only marks the control so that later loads are ignored; CefSharp also closes and
        /// releases the underlying browser.
        /// </summary>
        public void Dispose()
        {
            mDisposed = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            WpfKeyboardHandler?.HandleKeyPress(e);
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            WpfKeyboardHandler?.HandleKeyPress(e);
            base.OnPreviewKeyUp(e);
        }

        private class Browser : IBrowser, IBrowserHost
        {
            public Frame Frame { get; }

            public Browser(ChromiumWebBrowser owner)
            {
                Frame = new Frame(owner);
            }

            public IFrame MainFrame
            {
                get { return Frame; }
            }

            public IBrowserHost GetHost()
            {
                return this;
            }

            /// <summary>
            /// No page takes the text without an engine.
            /// </summary>
            public void ImeCommitText(string text, Structs.Range replacementRange, int relativeCursorPos)
            {
            }
        }

        private class Frame : IFrame
        {
            private readonly ChromiumWebBrowser mOwner;

            public Frame(ChromiumWebBrowser owner)
            {
                mOwner = owner;
            }

            public string Url { get; set; }

            public IRequest CreateRequest(bool initializePostData = true)
            {
                return new Request(initializePostData);
            }

            public void LoadRequest(IRequest request)
            {
                mOwner.Load(request.Url);
            }
        }

        private class ObjectRepository : IJavascriptObjectRepository
        {
            private readonly Dictionary<string, object> mObjects = new Dictionary<string, object>();

            public void Register(string name, object objectToBind, bool isAsync = false)
            {
                mObjects.Add(name, objectToBind);
            }
        }
    }
}
