// Stand-in for CefSharp's browser-side types (browser, frame, request, script answers) that the
// program uses. No browser engine runs: scripts are answered as not run.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        string Address { get; }

        bool CanExecuteJavascriptInMainFrame { get; }

        IJavascriptObjectRepository JavascriptObjectRepository { get; }

        void Load(string url);

        IBrowser GetBrowser();

        Task<JavascriptResponse> EvaluateScriptAsync(string script);

        void ExecuteScriptAsync(string script);
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }

        IBrowserHost GetHost();
    }

    public interface IBrowserHost
    {
        void ImeCommitText(string text, Structs.Range replacementRange, int relativeCursorPos);
    }

    public interface IFrame
    {
        string Url { get; }

        IRequest CreateRequest(bool initializePostData = true);

        void LoadRequest(IRequest request);
    }

    public interface IRequest
    {
        string Url { get; set; }

        string Method { get; set; }

        IPostData PostData { get; }
    }

    public interface IPostData
    {
        IList<IPostDataElement> Elements { get; }

        bool AddData(string data);
    }

    public interface IPostDataElement
    {
        byte[] Bytes { get; set; }

        string GetBody();
    }

    public interface ICallback
    {
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public interface IJavascriptObjectRepository
    {
        void Register(string name, object objectToBind, bool isAsync = false);
    }

    /// <summary>
    /// A request as the page sends it.
    /// </summary>
    public class Request : IRequest
    {
        public string Url { get; set; }

        public string Method { get; set; } = "GET";

        public IPostData PostData { get; private set; }

        public Request(bool initializePostData = false)
        {
            PostData = initializePostData ? new PostData() : null;
        }
    }

    public class PostData : IPostData
    {
        public IList<IPostDataElement> Elements { get; } = new List<IPostDataElement>();

        public bool AddData(string data)
        {
            Elements.Add(new PostDataElement { Bytes = Encoding.UTF8.GetBytes(data) });
            return true;
        }
    }

    public class PostDataElement : IPostDataElement
    {
        public byte[] Bytes { get; set; }

        public string GetBody()
        {
            return Bytes == null ? null : Encoding.UTF8.GetString(Bytes);
        }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public object Result { get; set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public IBrowser Browser { get; private set; }

        public bool IsLoading { get; private set; }

        /// <summary>
        /// This stub's event arguments carry only the browser and the loading flag, unlike
        /// CefSharp's, which also report whether the browser can go back and forward.
        /// </summary>
        public LoadingStateChangedEventArgs(IBrowser browser, bool isLoading)
        {
            Browser = browser;
            IsLoading = isLoading;
        }
    }

    public enum CefState
    {
        Default = 0,
        Enabled,
        Disabled
    }

    public class BrowserSettings
    {
        public string DefaultEncoding { get; set; }

        public CefState WebGl { get; set; }
    }
}
