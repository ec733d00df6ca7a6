/*
 * Server response wrapping the single analysis result.
 */
namespace YAHomeWindows.Model.Response
{
    public class SingleAnalysisStatusResponse : WebApiResponseBase
    {
        /// <summary>
        /// 解析結果
        /// </summary>
        public SingleAnalysisResult AnalysisResult { get; set; }
    }
}
