/*
 * Per-user settings marked up with XML serialization attributes. They hold the current album,
 * product and save IDs, the local save data and its title, plus nested sections for updates, user
 * info, the walkthrough, new-item badges, cover selection, folder selection and app options.
 * HasLocalSaveData and CheckLocalSaveExpireDate decide whether locally saved data is usable, and
 * DeleteLocalSaveData clears those fields together. In the small classes below, XmlAttribute
 * properties become attributes of their element, and XmlIgnore keeps the folder search option out
 * of the file.
 */
using System;
using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    public class UserSettings
    {
        public string ApplicationId { get; set; }
        public string AlbumId { get; set; }
        public string ProductId { get; set; }
        public string TutorialStatus { get; set; }
        public string SaveId { get; set; }
        public string LocalSaveData { get; set; }
        public string SaveDataTitle { get; set; }
        public string CoverImageId { get; set; }
        public DateTime SaveDate { get; set; }
        public bool Share { get; set; }

        /// <summary>
        /// ローカル保存PDFが存在するか判定
        /// </summary>
        public bool HasLocalSaveData
        {
            get
            {
                // Both AlbumId and LocalSaveData must be non-empty; either one alone counts as
                // having no local data.
                return !string.IsNullOrEmpty(AlbumId) && !string.IsNullOrEmpty(LocalSaveData);
            }
        }

        /// <summary>
        /// ローカル保存PDF期限をチェックする
        /// </summary>
        /// <returns></returns>
        public bool CheckLocalSaveExpireDate(DateTime date)
        {
            // A date earlier than now counts as expired: the local fields are cleared and true is
            // returned. A date equal to or later than now returns false and changes nothing.
            if (date < DateTime.Now)
            {
                DeleteLocalSaveData();
                return true;
            }
            return false;
        }
        /// <summary>
        /// ローカル保存PDF情報消去
        /// </summary>
        public void DeleteLocalSaveData()
        {
            // ApplicationId, TutorialStatus and the nested settings are kept; only the fields tied
            // to one saved album are reset.
            AlbumId = null;
            ProductId = null;
            SaveId = null;
            LocalSaveData = null;
            SaveDataTitle = null;
            CoverImageId = null;
            // SaveDate cannot be null, so it is reset to DateTime.MinValue.
            SaveDate = DateTime.MinValue;
            Share = false;
        }

        /// <summary>
        /// 更新画面の共有
        /// </summary>
        public AppUpdate UpdateInfo { get; set; } = new AppUpdate();

        public UserInfo UserInfo { get; set; } = new UserInfo();

        /// <summary>
        /// チュートリアル設定
        /// </summary>
        public WalkThrough WalkThrough { get; set; } = new WalkThrough();
        /// <summary>
        /// アイコン新着情報
        /// </summary>
        public Badge Badge { get; set; } = new Badge();
        /// <summary>
        /// 表紙選択
        /// </summary>
        public CoverSelectPage CoverSelectPage { get; set; } = new CoverSelectPage();
        /// <summary>
        /// フォルダ選択
        /// </summary>
        public FolderSelectPage FolderSelectPage { get; set; } = new FolderSelectPage();

        /// <summary>
        /// アプリケーション設定画面
        /// </summary>
        public AppSetting AppSetting = new AppSetting();
    }

    /// <summary>
    /// チュートリアル設定
    /// </summary>
    public class WalkThrough
    {
        /// <summary>
        /// 表示Visible/非表示Hidden
        /// </summary>
        [XmlAttribute("Visible")]
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// 新着情報設定
    /// </summary>
    public class Badge
    {
        /// <summary>
        /// 既読情報最新号数
        /// </summary>
        [XmlAttribute("Id")]
        public string LatestContentId { get; set; } = string.Empty;

        /// <summary>
        /// 表示オフ/表示
        /// </summary>
        [XmlAttribute("Visible")]
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// Remembers the cover selection: whether the page may be skipped, written as an attribute, and
    /// the last chosen category and design IDs.
    /// </summary>
    public class CoverSelectPage
    {
        /// <summary>
        /// 表紙選択画面スキップ可能かを判別
        /// </summary>
        [XmlAttribute("IsSkipped")]
        public bool IsSkipped { get; set; } = false;

        /// <summary>
        /// 前回選んだカテゴリID
        /// </summary>
        public string CategoryId { get; set; } = string.Empty;

        /// <summary>
        /// 表紙画像
        /// </summary>
        public string DesignId { get; set; } = string.Empty;
    }

    /// <summary>
    /// フォルダ選択画面
    /// </summary>
    public class FolderSelectPage
    {

        /// <summary>
        /// 写真検索時の検索オプション
        /// </summary>
        [XmlIgnore]
        public System.IO.SearchOption SearchOption { get; set; } = System.IO.SearchOption.AllDirectories;
    }

    /// <summary>
    /// Holds a previously displayed path string, empty by default.
    /// </summary>
    public class TermPage
    {
        public string OldDisplayPath { get; set; } = string.Empty;

    }

    /// <summary>
    /// Stores the software version and the last update text, both empty strings by default.
    /// </summary>
    public class AppUpdate
    {
        public string SoftwareVersion { get; set; } = string.Empty;
        public string LastUpdate { get; set; } = string.Empty;
    }

    /// <summary>
    /// APP設定
    /// </summary>
    public class AppSetting
    {
        /// <summary>
        /// ソフトウェアレンダリング
        /// </summary>
        public bool IsSoftWareRendering { get; set; }

        /// <summary>
        /// 再起動案内を非表示にする
        /// </summary>
        public bool IsSkipRenderingDialog { get; set; }
    }
}
