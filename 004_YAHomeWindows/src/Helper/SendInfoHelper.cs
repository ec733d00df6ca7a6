/*
 * Asks the user to confirm, then uploads the app's settings, album and log files to the web API
 * and shows the file name the server returns, or an error dialog. Everything runs inside one async
 * void method that catches and logs all exceptions itself, since callers cannot await it.
 */
using System;
using System.Collections.Generic;
using YAHomeWindows.Accessor;
using YAHomeWindows.Model.Response;
using YALog;
using YAHomeWindows.Controller;
using YAHomeWindows.Common;

namespace YAHomeWindows.Helper
{
    public class SendInfoHelper
    {

        /// <summary>
        /// Async void: the caller returns at the first await and never sees the result, so every
        /// outcome is handled here.
        /// </summary>
        public static async void PostSendDeviceInfoFile()
        {
            try
            {
                AppLog.Instance.Start();

                string message = Properties.Resources.ID308_01;

                // A No answer ends the method without sending anything.
                if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesNo))
                {
                    List<string> filepaths = GetSendFilePathList();
                    string retailerKey = "V5";


                    using (WebApiAccessor accessor = new WebApiAccessor())
                    {
                        SendDeviceInfoFileResponse response = await accessor.SendDeviceInfoFileAsync(filepaths, retailerKey);
                        // Success needs both a passing CheckResponse and a non-empty FileName;
                        // anything else shows the generic error dialog.
                        if (response.CheckResponse() && !string.IsNullOrEmpty(response.FileName))
                        {
                            //ダイアログを表示して
                            string message2 = Properties.Resources.ID308_02;
                            DialogController.Instance.ShowSendDeviceInfoFileDialog(message2, response.FileName);
                        }
                        else
                        {
                            string message2 = Properties.Resources.ID000_03;
                            DialogController.Instance.ShowErrorDialog(message2, null);

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
            finally
            {
                // Runs on every path, so each AppLog Start is matched by an End.
                AppLog.Instance.End();
            }
        }

        /// <summary>
        /// Fixed files come first (temporary album info, settings, temporary save data), then every
        /// album info file, then every log file.
        /// </summary>
        private static List<string> GetSendFilePathList()
        {

            List<string> paths = new List<string>()
            {
                TempAlbumInfoAccessor.Instance.GetFilePath(),
                UserSettingsAccessor.Instance.GetSettingsFilePath(),
                UserSettingsAccessor.Instance.GetTempSaveDataFilePath()
            };

            List<string> albuminfoPaths = AlbumDataAccessor.Instance.GetAlbumInfoFilePathList();
            List<string> logfilePaths = AppLog.Instance.GetLogFilePathList();


            paths.AddRange(albuminfoPaths);
            paths.AddRange(logfilePaths);


            return paths;
        }
    }
}
