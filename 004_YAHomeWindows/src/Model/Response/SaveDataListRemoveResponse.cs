/*
 * Response to removing saved data, in which JSON "Result" maps to RemoveResult. FuncResult starts
 * at -1 as in SaveDataResponseBase, although this class does not derive from it.
 */
using Newtonsoft.Json;
using YAHomeWindows.Common;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataListRemoveResponse
    {
        /// <summary>
        /// true:成功 false:失敗
        /// </summary>
        [JsonProperty("Result")]
        public bool RemoveResult { get; set; }

        public SaveResponseStatus Status { get; set; }

        /// <summary>
        /// 通信結果
        /// </summary>
        public int FuncResult { get; set; } = -1;
    }
}
