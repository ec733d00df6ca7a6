/*
 * Sends the app's named analytics events. Each method builds a property set from a LogDataCreater
 * result, attaches it as global properties, sends one event, and removes the properties again, so
 * they ride only on that event. Any exception is turned into an error trace instead of reaching
 * the caller.
 */
using System;
using YAHomeWindows.Model;
using YAHomeWindows.Helper.Creater;
using YAHomeWindows.Helper.Converter;

namespace YAHomeWindows.Helper
{
    public class LogHelper
    {
        /// <summary>
        /// Joins a name and a detail with " : ", for example "first_splash : install".
        /// </summary>
        private static readonly string MESSAGE_FORMAT = "{0} : {1}";

        public static void FirstSplashEventLog_Install()
        {

            try
            {
                ApplicationInsightsHelper.AddProperties(DictionaryConverter.CreateDictionary(LogDataCreater.CreateInstallLogData()));
                ApplicationInsightsHelper.TrackEvent(string.Format(MESSAGE_FORMAT, "first_splash", "install"));

                // Removes the properties right after the event so they do not attach to later
                // telemetry.
                ApplicationInsightsHelper.RemoveProperties();

            }
            catch (Exception ex)
            {
                TraceErrorLog(nameof(FirstSplashEventLog_Install), ex);
            }
        }

        public static void FirstSplashEventLog_Update()
        {
            try
            {
                ApplicationInsightsHelper.AddProperties(DictionaryConverter.CreateDictionary(LogDataCreater.CreateUpdateLogData()));
                ApplicationInsightsHelper.TrackEvent(string.Format(MESSAGE_FORMAT, "first_splash", "update"));

                ApplicationInsightsHelper.RemoveProperties();

            }
            catch (Exception ex)
            {
                TraceErrorLog(nameof(FirstSplashEventLog_Update), ex);
            }
        }


        public static void StartIoAnalysysEventLog(AlbumInfo album)
        {
            try
            {
                ApplicationInsightsHelper.AddProperties(DictionaryConverter.CreateDictionary(LogDataCreater.CreateIoInfoLogData(album)));
                // Uses the bare event name, with no MESSAGE_FORMAT detail part.
                ApplicationInsightsHelper.TrackEvent("start_io_analysys");
                ApplicationInsightsHelper.RemoveProperties();

            }
            catch (Exception ex)
            {
                TraceErrorLog(nameof(StartIoAnalysysEventLog), ex);
            }

        }

        public static void CompleteUploadThumbnailsEventLog()
        {
            try
            {
                ApplicationInsightsHelper.AddProperties(DictionaryConverter.CreateDictionary(LogDataCreater.GetPhotoInfoLogData()));
                ApplicationInsightsHelper.TrackEvent("complete_upload_thumbnails");
                ApplicationInsightsHelper.RemoveProperties();

            }
            catch (Exception ex)
            {
                TraceErrorLog(nameof(CompleteUploadThumbnailsEventLog), ex);
            }
        }
        /// <summary>
        /// Records a failure as an error trace of the form "method : message".
        /// </summary>
        public static void TraceErrorLog(string methodName, Exception ex)
        {
            try
            {
                ApplicationInsightsHelper.TrackTraceError(string.Format(MESSAGE_FORMAT, methodName, ex.Message));
            }
            catch  { }
        }
    }
}
