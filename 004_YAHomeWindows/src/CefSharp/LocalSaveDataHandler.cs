/*
 * Answers a browser resource request with the locally saved settings string as a JSON body. The
 * string is read from user settings on every request.
 */
using CefSharp;
using System.IO;
using System.Text;
using YALog;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.CefSharp
{
    public class LocalSaveDataHandler : ResourceHandler
    {
        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            AppLog.Instance.Trace("<<< ローカル保存データを要求する >>>");

            var uploadInfoRequestParameters = UserSettingsAccessor.Instance.Settings.LocalSaveData;
            // ResponseLength is taken from the stream, so it counts UTF-8 bytes, not characters.
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(uploadInfoRequestParameters));

            ResponseLength = stream.Length;
            MimeType = "application/json";
            Stream = stream;
            StatusCode = 200;

            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// The text/html default set here is replaced by application/json on each request.
        /// </summary>
        public LocalSaveDataHandler() : base("text/html", null, false, null) { }
    }
}
