// Stand-in for CefSharp's ResourceHandler: holds the response (status, mime type, headers,
// stream, length) that a scheme handler sets for the page; no browser reads it here.
using System.Collections.Specialized;
using System.IO;

namespace CefSharp
{
    public interface IResourceHandler
    {
    }

    public enum CefReturnValue
    {
        Cancel = 0,
        Continue,
        ContinueAsync
    }

    public class ResourceHandler : IResourceHandler
    {
        public const string DefaultMimeType = "text/html";

        public int StatusCode { get; set; } = 200;

        public string MimeType { get; set; }

        public NameValueCollection Headers { get; private set; } = new NameValueCollection();

        public Stream Stream { get; set; }

        public long? ResponseLength { get; set; }

        public bool AutoDisposeStream { get; set; }

        public string Charset { get; set; }

        public ResourceHandler(string mimeType = DefaultMimeType, Stream stream = null, bool autoDisposeStream = false, string charset = null)
        {
            MimeType = mimeType;
            Stream = stream;
            AutoDisposeStream = autoDisposeStream;
            Charset = charset;
        }

        /// <summary>
        /// The response set so far is answered as it stands.
        /// </summary>
        public virtual CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            return CefReturnValue.Continue;
        }
    }
}
