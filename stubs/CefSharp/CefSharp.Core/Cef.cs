// Stand-in for CefSharp's global entry points: Cef.Initialize records its settings and the
// schemes registered on them (no engine starts), and the global cookie manager keeps cookies in
// memory for this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        private static readonly CookieManager mCookieManager = new CookieManager();

        /// <summary>
        /// null until Initialize is called.
        /// </summary>
        public static bool? IsInitialized { get; private set; }

        /// <summary>
        /// The settings given to Initialize, with their registered schemes.
        /// </summary>
        public static CefSettings Settings { get; private set; }

        /// <summary>
        /// CefSharp starts the Chromium engine here and returns false when that fails. This stub
        /// starts nothing, so it always returns true and IsInitialized is never false. Like
        /// CefSharp, it throws on a second call.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized == true)
            {
                throw new InvalidOperationException("Cef.Initialize can only be called once per process.");
            }
            Settings = settings;
            IsInitialized = true;
            return true;
        }

        public static ICookieManager GetGlobalCookieManager()
        {
            return mCookieManager;
        }
    }

    public enum LogSeverity
    {
        Default = 0,
        Verbose,
        Info,
        Warning,
        Error,
        Fatal,
        Disable = 99
    }

    public class CefSettings
    {
        public string CachePath { get; set; }

        public string Locale { get; set; }

        public string AcceptLanguageList { get; set; }

        public LogSeverity LogSeverity { get; set; }

        public bool PersistSessionCookies { get; set; }

        public List<CefCustomScheme> CefCustomSchemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme)
        {
            CefCustomSchemes.Add(scheme);
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }

        public bool IsCorsEnabled { get; set; }
    }

    public class Cookie
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public bool HttpOnly { get; set; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    public interface ICookieManager
    {
        Task<List<Cookie>> VisitUrlCookiesAsync(string url, bool includeHttpOnly);

        Task<bool> SetCookieAsync(string url, Cookie cookie);

        Task<int> DeleteCookiesAsync(string url = null, string name = null);
    }

    /// <summary>
    /// Cookies kept per host of the URL they were set for.
    /// </summary>
    public class CookieManager : ICookieManager
    {
        /// <summary>
        /// Cookies are matched only by the exact lowercased host of the URL. CEF also applies a
        /// cookie's domain, path and expiry rules; the stub's Cookie carries none of these, so a
        /// cookie set for one host is never seen from its subdomains.
        /// </summary>
        private readonly List<KeyValuePair<string, Cookie>> mCookies = new List<KeyValuePair<string, Cookie>>();

        private static string Host(string url)
        {
            return new Uri(url).Host.ToLowerInvariant();
        }

        public Task<List<Cookie>> VisitUrlCookiesAsync(string url, bool includeHttpOnly)
        {
            string host = Host(url);
            lock (mCookies)
            {
                return Task.FromResult(mCookies.Where(m => m.Key == host && (includeHttpOnly || !m.Value.HttpOnly)).Select(m => m.Value).ToList());
            }
        }

        public Task<bool> SetCookieAsync(string url, Cookie cookie)
        {
            string host = Host(url);
            lock (mCookies)
            {
                mCookies.RemoveAll(m => m.Key == host && m.Value.Name == cookie.Name);
                mCookies.Add(new KeyValuePair<string, Cookie>(host, cookie));
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// No url deletes for every host, no name every cookie.
        /// </summary>
        public Task<int> DeleteCookiesAsync(string url = null, string name = null)
        {
            string host = string.IsNullOrEmpty(url) ? null : Host(url);
            lock (mCookies)
            {
                return Task.FromResult(mCookies.RemoveAll(m => (host == null || m.Key == host) && (string.IsNullOrEmpty(name) || m.Value.Name == name)));
            }
        }
    }
}
