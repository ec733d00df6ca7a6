/*
 * Supplies CefSharp browser callbacks. It answers Basic authentication challenges with the
 * retailer settings' BasicAuth, fetched once at construction, but only when the origin matches the
 * base URL given to the constructor. Certificate errors are refused, and the remaining callbacks
 * return CefSharp's default answers.
 */
using CefSharp;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.CefSharp
{
    public class CustomRequestHandler : IRequestHandler
    {
        private BasicAuth mBasicAuth;
        private string mBaseUrl;
        public CustomRequestHandler(string baseUrl)
        {
            mBasicAuth = RetailerInfoDataAccessor.Instance.Data.Develop.CartSettings.BasicAuth;
            mBaseUrl = baseUrl;
        }

        private bool IsBaseUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(this.mBaseUrl))
            {
                return false;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target) || string.IsNullOrEmpty(target.Host))
            {
                return false;
            }
            if (Uri.TryCreate(this.mBaseUrl, UriKind.Absolute, out Uri baseUri) && !string.IsNullOrEmpty(baseUri.Host))
            {
                return string.Equals(target.GetLeftPart(UriPartial.Authority), baseUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase);
            }
            // This is the fallback for a base with no scheme. The target matches if its host alone
            // equals the base text, or its host with a non-default port does.
            return string.Equals(target.Host, this.mBaseUrl, StringComparison.OrdinalIgnoreCase)
                || string.Equals(target.Authority, this.mBaseUrl, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returning true tells CefSharp the challenge will be answered through the callback. The
        /// answer is given on a thread-pool task because continuing the callback synchronously here
        /// would block.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            // Callbackを実行したときにブロッキングになるため、Taskを使用する
            Task.Run(() =>
            {
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // BasicAuthを設定
                        if (IsBaseUrl(originUrl))
                        {
                            // The origin URL, not the host and port arguments, decides whether
                            // credentials are sent. For any other origin the callback is disposed
                            // without Continue being called.
                            callback.Continue(mBasicAuth.UserName, mBasicAuth.Password);
                        }
                    }
                }
            });

            return true;
        }

        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // Null lets CefSharp apply its default resource handling to every request.
            return null;
        }

        public bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return false;
        }

        public bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            Task.Run(() =>
            {
                if (!callback.IsDisposed)
                {
                    using (callback)
                    {
                        // 証明書エラーの場合はベースURLのホストでも続行しない
                        callback.Continue(false);
                    }
                }
            });

            // True means the request is decided through the callback, which the task above
            // continues with false, cancelling it.
            return true;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        {
        }

        public bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            // False cancels the quota request at once, without using the callback.
            return false;
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        {
        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            return false;
        }
    }
}
