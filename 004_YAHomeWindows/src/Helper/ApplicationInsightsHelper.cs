/*
 * Sends the app's usage telemetry to Application Insights through one shared static
 * TelemetryClient. Initialize builds the client from a configuration string, collects session,
 * user, version and device details, and stamps them on the client context, so it must run before
 * any Track, Add, Remove or Flush call. Every telemetry item then carries those context values and
 * whatever GlobalProperties hold at send time. Callers attach extra properties with AddProperties,
 * send an event, and strip them again with RemoveProperties, which keeps only the application
 * version entry.
 */
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.WindowsServer.TelemetryChannel;
using Microsoft.ApplicationInsights;
using System.Reflection;
using System;
using System.Collections.Generic;
using YAHomeWindows.Utility;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.Helper
{
    public static class ApplicationInsightsHelper
    {

        /// <summary>
        /// GlobalProperties key for the version; RemoveProperties keeps this key so every item
        /// carries the version.
        /// </summary>
        private const string APPLICATION_VERSION_KEY = "ApplicationVersion";

        /// <summary>
        /// Shared client; it stays null until Initialize runs.
        /// </summary>
        private static TelemetryClient _telemetryClient;

        /// <summary>
        /// New GUID on each Initialize, so each process run reports its own session id.
        /// </summary>
        private static string _sessionKey;
        private static string _userName;
        private static string _osName;
        private static string _version;
        private static string _application;
        private static string _manufacturer;
        private static string _model;

        /// <summary>
        /// Makes Initialize a one-time call; later calls keep the first configuration and session.
        /// </summary>
        private static bool _isInitialize = false;

        public static void Initialize(string config)
        {
            if (!_isInitialize)
            {
                // Builds the configuration from the passed configuration text rather than from a
                // file on disk.
                TelemetryConfiguration configuration = TelemetryConfiguration.CreateFromConfiguration(config);

                // Replaces the channel from the configuration with ServerTelemetryChannel, which
                // buffers items before sending them.
                configuration.TelemetryChannel = new ServerTelemetryChannel();

                configuration.TelemetryChannel.DeveloperMode = false;

                _telemetryClient = new TelemetryClient(configuration);

                // GatherDetails must run first because SetupTelemetry copies the fields it fills
                // into the client context.
                GatherDetails();
                SetupTelemetry();

                _isInitialize = true;
            }
        }


        public static void TrackPageView(string pageName)
        {
            _telemetryClient.TrackPageView(pageName);
        }

        public static void TrackNonFatalExceptions(Exception ex)
        {
            // A measurement named "Non-fatal Exception" with value 1 marks these items, so they
            // can be told apart from TrackFatalException items, which carry no measurement.
            var measurements = new Dictionary<string, double> { { "Non-fatal Exception", 1 } };
            _telemetryClient.TrackException(ex, null, measurements);
        }

        public static void TrackFatalException(Exception ex)
        {
            ExceptionTelemetry track = new ExceptionTelemetry(ex);
            _telemetryClient.TrackException(track);
        }

        public static void TrackEvent(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            _telemetryClient.TrackEvent(eventName, properties, metrics);
        }

        /// <summary>
        /// A call with only a name, such as TrackEvent("x"), binds here rather than to the overload
        /// with optional parameters, because C# prefers the candidate that needs no default
        /// arguments.
        /// </summary>
        public static void TrackEvent(string eventName)
        {
            EventTelemetry eventTelemetry = new EventTelemetry(eventName);
            _telemetryClient.TrackEvent(eventTelemetry);
        }


        public static void TrackTraceInformation(string message)
        {
            _telemetryClient.TrackTrace(message, SeverityLevel.Information);
        }

        public static void TrackTraceWarning(string message)
        {
            _telemetryClient.TrackTrace(message, SeverityLevel.Warning);
        }
        public static void TrackTraceError(string message)
        {
            _telemetryClient.TrackTrace(message, SeverityLevel.Error);
        }

        public static void TrackTraceCritical(string message)
        {
            _telemetryClient.TrackTrace(message, SeverityLevel.Critical);
        }

        public static void TrackTraceVerbose(string message)
        {
            _telemetryClient.TrackTrace(message, SeverityLevel.Verbose);
        }

        public static void FlushData()
        {
            // Sends what the channel has buffered, for example before the application exits.
            DoDataFlush();
        }

        private static void GatherDetails()
        {
            _sessionKey = Guid.NewGuid().ToString();

            // The user id is the ApplicationId from the user settings, not the Windows account
            // name.
            _userName = UserSettingsAccessor.Instance.Settings.ApplicationId;
            _osName = MachineInfoUtil.GetWindowsFriendlyName();
            _version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Joins the entry assembly name and version with a run of spaces; the result becomes
            // the UserAgent.
            _application = Assembly.GetEntryAssembly().GetName().Name + "        " + _version;

            //OEM判別（リテーラー判別用）
            _manufacturer = MachineInfoUtil.GetManufacturer();
            _model = MachineInfoUtil.GetModel();
        }

        private static void SetupTelemetry()
        {
            // Added once during Initialize; AddProperties overwrites this value if a caller passes
            // the same key.
            _telemetryClient.Context.GlobalProperties.Add(APPLICATION_VERSION_KEY, _version);
            _telemetryClient.Context.User.Id = _userName;
            _telemetryClient.Context.User.UserAgent = _application;
            _telemetryClient.Context.Component.Version = _version;
            _telemetryClient.Context.Session.Id = _sessionKey;

            //OEM判別（リテーラー判別用）
            _telemetryClient.Context.Device.OemName = _manufacturer;
            _telemetryClient.Context.Device.Model = _model;
            _telemetryClient.Context.Device.OperatingSystem = _osName;

        }

        /// <summary>
        /// Inserts new keys and overwrites existing ones, so passing a key twice across calls keeps
        /// the later value.
        /// </summary>
        public static void AddProperties(Dictionary<string, string> properties)
        {
            foreach (KeyValuePair<string, string> kv in properties)
            {
                if (_telemetryClient.Context.GlobalProperties.ContainsKey(kv.Key))
                {
                    _telemetryClient.Context.GlobalProperties[kv.Key] = kv.Value;
                }
                else
                {
                    _telemetryClient.Context.GlobalProperties.Add(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Clears every global property except the application version, undoing AddProperties after
        /// a single event.
        /// </summary>
        public static void RemoveProperties()
        {
            foreach(KeyValuePair<string,string> item in _telemetryClient.Context.GlobalProperties)
            {
                if (item.Key != APPLICATION_VERSION_KEY)
                {
                    _telemetryClient.Context.GlobalProperties.Remove(item.Key);
                }
            }

        }

        private static void DoDataFlush()
        {
            _telemetryClient.Flush();
        }
    }
}
