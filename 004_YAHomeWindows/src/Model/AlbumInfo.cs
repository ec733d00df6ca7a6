/*
 * Holds the state of one album as plain settable properties. XmlSerializer reads and writes it, so
 * string fields default to empty and the parameterless constructor is kept. IsStartAlbum decides
 * whether enough is filled in to begin. The other helpers flatten or count the photo and
 * print-image lists that callers fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    public class AlbumInfo
    {
        // 作成日時
        public DateTime CreateDate { get; set; } = DateTime.Now;

        // アプリID
        public string ApplicationId { get; set; } = string.Empty;

        // アルバムID
        public string AlbumId { get; set; } = string.Empty;

        // テーマID
        public string ThemeId { get; set; } = string.Empty;

        // デザインカテゴリーID
        public string DesignCategoryId { get; set; } = string.Empty;

        // デザインID
        public string DesignId { get; set; } = string.Empty;

        // 一時保存ID
        public string SaveId { get; set; } = string.Empty;

        // 追加フォルダのみ使用の有効・無効
        public bool UseSelectedPhotoOnly { get; set; }

        public string AutoSelectMode { get; set; } = string.Empty;

        // タイトル
        public string Title { get; set; } = string.Empty;

        // ページに配置する最大写真数
        public int MaxFrameCountInPage { get; set; }

        /// <summary>
        /// The XML element is named ProductInfo, not Product, and TermInfo below works the same
        /// way. Renaming either attribute changes which element existing XML must contain.
        /// </summary>
        [XmlElement("ProductInfo")]
        public ProductInfo Product { get; set; }

        [XmlElement("TermInfo")]
        public TermInfo Term { get; set; }

        // オリジナル写真IDリスト
        public List<PhotoIdItem> OriginalPhotoIdList { get; set; }

        // 画像ID | フォルダパスリスト
        public List<PhotoMetaData> PhotoMetaDataList { get; set; }

        //画像ID | 追加フォルダのパス
        public List<PhotoMetaData> AddPhotoMetaDataList { get; set; }

        // 出力画像IDリスト
        public List<PrintImageIdItem> PrintImageIdList { get; set; }

        // 選択フォルダパスリスト
        public List<string> SelectedFolderPathList { get; set; } = new List<string>();

        // アルバム状態確認URL
        public string UpdateStatusURL { get; set; } = string.Empty;

		// 注文済フラグ
		public bool Ordered { get; set; } = false;
        // 保存フラグ
        public bool Saved { get; set; }

        //============================================================================

        public AlbumInfo() {}

        /// <summary>
        /// Only the two ids are set here; every other property keeps its initializer default.
        /// </summary>
        public AlbumInfo(string applicationId, string albumId)
        {
            this.ApplicationId = applicationId;
            this.AlbumId = albumId;
        }

        /// <summary>
        /// Returns true only when ApplicationId, AlbumId, DesignCategoryId and DesignId are all
        /// non-empty and a Product with a non-empty ServiceId is attached. ThemeId, Title and the
        /// photo lists are not checked.
        /// </summary>
        public bool IsStartAlbum()
        {
            if (string.IsNullOrEmpty(this.ApplicationId)) return false;

            if (string.IsNullOrEmpty(this.AlbumId)) return false;

            if (string.IsNullOrEmpty(this.DesignCategoryId)) return false;

            if (string.IsNullOrEmpty(this.DesignId)) return false;

            // Product is checked for null first, so a missing Product yields false rather than an
            // exception.
            if (this.Product == null || string.IsNullOrEmpty(this.Product.ServiceId)) return false;

            return true;
        }

        public string GetTermFromYear()
        {
            // Gives an empty string both when Term is null and when GetStartYear returns null.
            return this.Term?.GetStartYear() ?? string.Empty;
        }

        public string GetPhotoMetaDataList()
        {
            // Needs PhotoMetaDataList to be set. Each element is rendered through its ToString,
            // one element per line.
            return string.Join(System.Environment.NewLine, PhotoMetaDataList);
        }

        public string GetAddPhotoMetaDataList()
        {
            return string.Join(System.Environment.NewLine, AddPhotoMetaDataList);
        }
        public List<string> GetPrintImageIdList()
        {
            // Needs PrintImageIdList to be set. It keeps only the id strings, in list order.
            return PrintImageIdList.Select(m => m.PrintImageId).ToList();
        }

        /// <summary>
        /// Counts entries whose Absolute flag is true. A null Absolute counts as not selected, and
        /// a null list gives 0. For example, flags true, null, false give 1.
        /// </summary>
        public int GetUserSelectedPhotoCount()
        {
            var photoMetaDataList = this.PhotoMetaDataList;
            if (photoMetaDataList == null) return 0;

            return photoMetaDataList.Where(m => m.Absolute??false).Count();
        }
    }
}
