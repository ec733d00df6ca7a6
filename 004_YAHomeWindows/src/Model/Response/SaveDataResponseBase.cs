/*
 * Common base for save data responses, holding a communication result, a save ID and a status.
 */
using YAHomeWindows.Common;

namespace YAHomeWindows.Model.Response
{
    public class SaveDataResponseBase
    {
        /// <summary>
        /// 通信結果
        /// </summary>
        public int FuncResult { get; set; } = -1;

        public string SaveId { get; set; }
        public SaveResponseStatus Status { get; set; }

        /// <summary>
        /// Response情報がnullでないかを判定する
        /// </summary> 
        /// <returns></returns>
        public bool CheckResponse()
        {
            // FuncResult keeps its -1 default unless a value is set. So -1 means no result
            // arrived, and in that case CheckResponse returns false.
            return (FuncResult != -1);
        }

        public override string ToString()
        {
            return "SaveId:" + SaveId;
        }
    }
}
