/*
 * Receives print image IDs from the browser and stores them, with the update-status URL, on the
 * album being edited. It then resumes the paused Web API composition task. The HTTP status
 * reflects only whether a query string was present; the save's own success goes back as the JSON
 * boolean.
 */
using CefSharp;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using YALog;
using YAHomeWindows.Accessor;
using YAHomeWindows.Controller;
using YAHomeWindows.Model;

namespace YAHomeWindows.CefSharp
{
    public class PrintImageIdsHandler : JsonDataHandler
    {
        public string QueryString { get; private set; }

        public PrintImageIdsHandler(string queryString)
        {
            this.QueryString = queryString;
        }

        public override CefReturnValue ProcessRequestAsync(IRequest request, ICallback callback)
        {
            try
            {
                if (string.IsNullOrEmpty(this.QueryString))
                {
                    this.StatusCode = 400;
                }
                else
                {
                    // SavePrintImageIdList catches its own exceptions and returns false, so a
                    // failed save still gives status 200 with false in the body.
                    var response = new JsonResponse<bool>(this.SavePrintImageIdList());
                    this.SetResponseJsonData(response);
                    this.StatusCode = 200;
                }
            }
            catch
            {
                this.StatusCode = 500;
            }

            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// プリント画像IDリストの保存
        /// </summary>
        private bool SavePrintImageIdList()
        {
            bool ret = false;
            try
            {
                AppLog.Instance.Start("");
                NameValueCollection queries = HttpUtility.ParseQueryString(this.QueryString);

                // A missing ids key makes Split throw, which is caught below as a false result.
                // Example: ids=a1,b2 gives two items, and repeated ids keys are joined with commas
                // by the collection, so they split apart too. An empty ids value gives one item
                // with an empty ID.
                string[] array = queries["ids"].Split(',');
                List<PrintImageIdItem> idItemList = new List<PrintImageIdItem>();
                foreach (var imageid in array)
                {
                    idItemList.Add(new PrintImageIdItem { PrintImageId = imageid });
                }

                AppLog.Instance.Trace("---- [1] ----");
                // Save
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.PrintImageIdList = idItemList;
                // Both values are stored before the composition task is resumed on the next line,
                // so they are in place when it resumes.
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.UpdateStatusURL = queries["updatestatusurl"];
                // 一時停止したWebAPIを再開
                WebApiController.Instance.ResumeCompositionTask();

                ret = true;
            }
            catch (Exception ex)
            {
                AppLog.Instance.Error(ex);
            }
            finally
            {
                AppLog.Instance.End("");
            }
            return ret;
        }
    }
}
