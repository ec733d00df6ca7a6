/*
 * Result of single photo analysis: a processing status and the list of photos that failed.
 */
using System.Collections.Generic;
using YAHomeWindows.Common;

namespace YAHomeWindows.Model.Response
{
    public class SingleAnalysisResult
    {
        /// <summary>
        /// 解析処理状態
        /// </summary>
        public SingleAnalysisStatus Status { get; set; }

        /// <summary>
        /// 失敗した写真情報リスト
        /// </summary>
        public List<FailPhotoItem> FailPhotoList { get; set; }
    }
}
