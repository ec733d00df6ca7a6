using Newtonsoft.Json;

namespace YAHomeWindows.CefSharp
{
    /// <summary>
    /// JSに返却する処理結果
    /// </summary>
    /// <typeparam name="T">結果の型</typeparam>
    public class JsonResponse<T>
    {
        /// <summary>
        /// 処理結果（他のハンドラの応答と同じく"success"として返却する）
        /// </summary>
        [JsonProperty("success")]
        public T Success { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="success">処理結果</param>
        public JsonResponse(T success)
        {
            Success = success;
        }
    }
}
