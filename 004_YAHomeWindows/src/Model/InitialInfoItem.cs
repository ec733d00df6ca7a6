using System.Collections.Generic;
using YAHomeWindows.Model.WindowsSettings;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// Startup data from the server: URLs, themes, services, cover designs and the rendering
    /// settings. The URL and setting entries stay null when absent.
    /// </summary>
    public class InitialInfoItem
    {
        /// <summary>
        /// 編集アプリURL
        /// </summary>
        public UrlItem EditUrl { get; set; }

        /// <summary>
        /// WEB復元URL
        /// </summary>
        public UrlItem WebRestoreUrl { get; set; }

        /// <summary>
        /// ローカル復元URL
        /// </summary>
        public UrlItem LocalRestoreUrl { get; set; }

        /// <summary>
        /// カートブック閲覧URL
        /// </summary>
        public UrlItem CartBookPreviewEntryUrl { get; set; }

        /// <summary>
        /// テーマ情報リスト
        /// </summary>
        public List<ThemeItem> ThemeList { get; set; } = new List<ThemeItem>();

        /// <summary>
        /// テーマに対するサービス情報
        /// </summary>
        public List<ThemeServiceInfo> ServiceList { get; set; } = new List<ThemeServiceInfo>();

        /// <summary>
        /// 表紙デザイン情報
        /// </summary>
        public List<CoverDesignCategoryItem> CoverDesignCategoryList { get; set; } = new List<CoverDesignCategoryItem>();

        /// <summary>
        /// ソフトウェアレンダリング設定
        /// </summary>
        public Settings WindowsSetting { get; set; }
    }
}
