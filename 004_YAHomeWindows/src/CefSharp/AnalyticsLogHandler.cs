/*
 * Handles an analytics request from the embedded browser. The constructor keeps the raw query
 * string. ProcessRequestAsync answers 400 when that string is null or empty; otherwise it parses
 * the string, sends one Firebase event chosen by its EventName value and answers 200. Any
 * exception while parsing or sending makes the status 500. No response body is set here: the base
 * JsonDataHandler builds the reply from the status alone.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using YALog;
using YAHomeWindows.Accessor;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// アナリティクス処理実行ハンドラ
    /// </summary>
    public class AnalyticsLogHandler : JsonDataHandler
    {
        // クエリとして渡されるイベント名定義
        private const string BUTTON_TAP_EVENT = "tap_button";

        /// <summary>
        /// Matched exactly against the EventName value; any other name, or a missing one, falls to
        /// the default branch.
        /// </summary>
        private const string LAYOUTED_PHOTOS = "layouted_photos";

        /// <summary>
        /// クエリストリング
        /// </summary>
        private string QueryString { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="queryString">クエリストリング（Firebaseイベントに送信する情報が格納されている）</param>
        public AnalyticsLogHandler(string queryString)
        {
            this.QueryString = queryString;
        }

        /// <summary>
        /// ProcessRequest
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public override global::CefSharp.CefReturnValue ProcessRequestAsync(global::CefSharp.IRequest request, global::CefSharp.ICallback callback)
        {
            try
            {
                if (string.IsNullOrEmpty(this.QueryString))
                {
                    this.StatusCode = 400;
                }
                else
                {
                    // Firebaseイベント送信処理
                    SendAnalyticsLog();
                    // An unrecognised EventName still reaches this line, because the default
                    // branch only logs an error, so the caller gets 200 in that case too.
                    this.StatusCode = 200;
                }
            }
            catch
            {
                this.StatusCode = 500;
            }

            // Runs after every branch, so the status chosen above is the one the base handler
            // returns.
            return base.ProcessRequestAsync(request, callback);
        }

        /// <summary>
        /// アナリティクス判定・送信
        /// </summary>
        private void SendAnalyticsLog()
        {
            // ParseQueryString URL-decodes each value, and a key absent from the query reads back
            // as null rather than throwing.
            NameValueCollection queries = HttpUtility.ParseQueryString(this.QueryString);
            
            // イベント名での分岐
            string eventName = queries["EventName"];
            switch (eventName)
            {
                case BUTTON_TAP_EVENT:
                {
                    // ボタン押下イベント送信処理
                    SendButtonTapLog(queries);
                    break;
                }
                case LAYOUTED_PHOTOS:
                {
                    // レイアウトされた写真イベント送信処理
                    SendLayoutedPhotoLog(queries);
                    break;
                }
                default:
                {
                    AppLog.Instance.Error($"●●SendAnalyticsLog Fail: {eventName}");
                    break;
                }
            }
        }

        /// <summary>
        /// ボタン押下イベント送信処理
        /// </summary>
        /// <param name="queries">クエリ</param>
        private void SendButtonTapLog(NameValueCollection queries)
        {
            // 画面ID
            string logScreenId = queries["ScreenId"];
            // ボタンID
            string buttonId = queries["ButtonNum"];
            // ボタン名
            string buttonName = queries["ButtonName"];
            // データID
            string dataId = queries["DataId"];

            Common.Log_ScreenId log_ScreenId = Common.Log_ScreenId.None;

            // 格納に成功すれば画面IDを反映させる
            Enum.TryParse(logScreenId, out log_ScreenId);

            // Enum.TryParse above accepts a member name or its numeric value as text, matched
            // case-sensitively. ButtonNum, ButtonName and DataId go on as raw strings, null when
            // their keys are missing.
            FirebaseLogAccessor.Instance.SendButtonTapLog(log_ScreenId, buttonId, buttonName, dataId);
        }

        /// <summary>
        /// レイアウトされた写真イベント送信処理
        /// </summary>
        /// <param name="queries">クエリ</param>
        private void SendLayoutedPhotoLog(NameValueCollection queries)
        {
            // 写真数
            string total = queries["Firsts"];
            // レイアウトされた写真数
            string layouted = queries["Layouted"];
            // レイアウトされていない写真数
            string unlayouted = queries["Not_Layouted"];

            // The three counts are forwarded as the query's strings without being parsed as
            // numbers, so an absent key arrives as null.
            FirebaseLogAccessor.Instance.SendLayoutedPhotoLog(total, layouted, unlayouted);
        }
    }
}
