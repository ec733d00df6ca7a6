using System;
using YAHomeWindows.Common;
using YALog;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// System settings and default tuning values for analysis, upload, the window, HTTP, logging
    /// and the proxy.
    /// </summary>
    public class SystemInfo
    {
        /// <summary>
        /// リテーラーID
        /// </summary>
        public string RetailerId { get; set; } = "0";

        /// <summary>
        /// Maps RetailerId to the enum member whose integer value has the same text, for example
        /// "0" to the member with value 0.
        /// </summary>
        public RetailerType GetRetailerType()
        {
            // Falls back to None when nothing matches. RetailerId must not be null, or Equals
            // throws.
            RetailerType type = RetailerType.None;
            foreach (RetailerType t in Enum.GetValues(typeof(RetailerType)))
            {
                string s = ((int)t).ToString();
                if (RetailerId.Equals(s))
                {
                    type = t;
                    // The first match in enum declaration order wins.
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// WebAPI接続先（空の場合は本番環境）
        /// </summary>
        public string BaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// 表示言語ID
        /// </summary>
        public string LanguageId { get; set; } = "ja";

        /// <summary>
        /// 画像サイズ
        /// </summary>
        public Range ImageSize { get; set; }
        /// <summary>
        /// 縦横比
        /// </summary>
        public RangeD AspectRatio { get; set; }
        /// <summary>
        /// 写真選択可能枚数
        /// </summary>
        public Range ImageSelect { get; set; }
        /// <summary>
        /// 取得可能年数
        /// </summary>
        public Range TermYear { get; set; }
        /// <summary>
        /// 写真解析スレッド処理並列数
        /// </summary>
        public int ParallelNumber { get; set; } = 4;
        /// <summary>
        /// 解析設定
        /// </summary>
        public AnalysisSettings AnalysisSettings = new AnalysisSettings();
        /// <summary>
        /// サムネ画像アップロード処理並列数
        /// </summary>
        public int UploadThumbnailParallelNumber { get; set; } = 4;
        /// <summary>
        /// オリジナル画像アップロード処理並列数
        /// </summary>
        public int UploadOriginalParallelNumber { get; set; } = 4;
        /// <summary>
        /// フォルダ選択画面がはじめて表示された時にセットされる
        /// </summary>
        public int DefaultTermStart { get; set; } = -364;
        /// <summary>
        /// 初期サーバー接続数上限値
        /// </summary>
        public int DefaultConnectionLimit { get; set; } = 4;

        /// <summary>
        /// OS種別
        /// </summary>
        public string OSType { get; set; } = "2";

        /// <summary>
        /// 写真解析完了の合間の画像一覧表示スライドショー表示並び間隔・秒
        /// </summary>
        public int BannerInterval { get; set; } = 3;

        /// <summary>
        /// ウインドウ設定
        /// </summary>
        public WindowSettings WindowSettings { get; set; } = new WindowSettings();

        /// <summary>
        /// HTTP通信設定
        /// </summary>
        public HttpCommSettings HttpCommSettings { get; set; } = new HttpCommSettings();

        /// <summary>
        /// ログ設定
        /// </summary>
        public LogSettings LogSettings { get; set; } = new LogSettings();

        /// <summary>
        /// 必要HDD空き容量データ連携で算出失敗時に使用する値
        /// </summary>
        public HDDCapacitySetting HDDCapacity { get; set; } = new HDDCapacitySetting();

        /// <summary>
        /// リモート設定
        /// </summary>
        public RemoteConfigSettings RemoteConfigSettings { get; set; } = new RemoteConfigSettings();

        /// <summary>
        /// HTTPプロキシ設定
        /// </summary>
        public ProxyConfig ProxyConfig { get; set; } = new ProxyConfig();

    }
}
