/*
 * Keeps an in-memory list of DesignData entries, each a key with a checksum, backed by an XML file
 * in the work folder. Load must run first: it creates an empty file when none exists, then reads
 * the file into DesignDataList. Callers look an entry up with GetCoverDesignData and pass that
 * result to SetCoverDesignData, which either adds a new entry or updates the checksum in place.
 * Save writes the whole list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using YAHomeWindows.Model;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Accessor
{
    /// <summary>
	/// XMLファイルへのデザイン情報データアクセスクラス
	/// </summary>
    public class DesignDataAccessor
    {
        /// <summary>データファイル名</summary>
        public const string DESIGN_DATA_FILE_NAME = "DesignData.xml";

        /// <summary>デザイン情報データ保持クラスインスタンス</summary>
        private static DesignDataAccessor mInstance = new DesignDataAccessor();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private DesignDataAccessor()
        {
        }

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンス取得
        /// </summary>
        public static DesignDataAccessor Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// デザインデータリストプロパティ
        /// </summary>
        public List<DesignData> DesignDataList { get; private set; }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// ファイルへの保存
        /// </summary>
        /// <returns>処理結果</returns>
        public bool Save()
        {
            var ret = false;

            try
            {
                // Serializes the whole list, so changes made through SetCoverDesignData reach the
                // file only here; any exception is logged and reported as false instead of being
                // thrown.
                XmlUtil.Save<List<DesignData>>(GetDataFilePath(), this.DesignDataList);
                ret = true;
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
            }

            return ret;
        }

        /// <summary>
        /// ファイル読み込み処理
        /// </summary>
        public void Load()
        {
            // カバー画像表示に関するデータを記載したxmlファイルのパス取得
            var path = this.GetDataFilePath();

            // ファイルが存在しない場合、問題なくパースできるように初期化
            if (!File.Exists(path))
            {
                // Writing an empty list first means a first run parses a valid file instead of
                // failing on a missing one.
                XmlUtil.Save<List<DesignData>>(path, new List<DesignData>());
            }

            var loadResult = XmlUtil.Load<List<DesignData>>(path);

            // A null result from XmlUtil.Load throws here before the assignment, so DesignDataList
            // keeps its previous value.
            this.DesignDataList = loadResult ?? throw new InvalidOperationException("ファイル読み込みまたはパース処理に失敗しました。");
        }

        /// <summary>
        /// カバーデザインのデータを取得
        /// </summary>
        /// <param name="key">カバーデザインのキー</param>
        /// <returns>取得データ</returns>
        public DesignData GetCoverDesignData(string key)
        {
            // Returns null both before Load has run and when no entry has the key; if keys repeat,
            // Find gives the first.
            return this.DesignDataList?.Find(m => m.Key == key);
        }

        /// <summary>
        /// カバーデザインのデータを設定
        /// </summary>
        /// <param name="key">カバーデザインのキー</param>
        /// <param name="checkSum">カバーデザインのチェックサム</param>
        /// <param name="data">カバーデザインデータ</param>
        public void SetCoverDesignData(string key, string checkSum, DesignData data = null)
        {
            // 新規データの場合、追加
            if (data == null)
            {
                // Relies on Load having filled DesignDataList; a null data means the caller found
                // no entry, and passing a found entry instead keeps keys from being added twice.
                this.DesignDataList.Add(new DesignData(key, checkSum));
            }
            else
            {
                // 既存データに対し、チェックサムを更新
                data.CheckSum = checkSum;
            }
        }

        #endregion メソッド

        #region プライベート関数

        /// <summary>
        /// データファイルパス取得
        /// </summary>
        /// <returns>データファイルパス</returns>
        private string GetDataFilePath()
        {
            return Path.Combine(PathUtil.GetWorkFolderPath(), DESIGN_DATA_FILE_NAME);
        }

        #endregion プライベート関数
    }
}
