namespace YAHomeWindows.Helper
{
    /// <summary>
    /// CM API種別
    /// </summary>
    public enum GetWebApiType
    {
        /// <summary> アルバムIDを取得する </summary>
        AlbumId = 0,
        /// <summary> アプリケーションIDを取得する </summary>
        ApplicationId,
        /// <summary> 自動レイアウトを取得する </summary>
        AutoLayout,
        /// <summary> 表紙合成APIを呼ぶ (本は分割API(*1) + HalfCoverThumbnail(*2)) * 2)</summary>
        CompositionCoverHalf,
        /// <summary> アプリを動作させるための初期情報を取得する </summary>
        InitialInformation,
        /// <summary> 自動レイアウトの解析結果を取得する </summary>
        PollingAutoLayout,
        /// <summary> 個人情報を含まないデータをサーバにコピーする </summary>
        SaveDataCopy,
        /// <summary> サーバのデータがFAならば公開状態のデータをしらべる </summary>
        SaveDataCheck,
        /// <summary> サーバの情報をWebアプリ用データとして返却する </summary>
        SaveDataShare,
        /// <summary> サーバのデータ一覧を取得する </summary>
        SaveDataList,
        /// <summary> アプリのバージョン情報を取得する </summary>
        VersionInformation,
        /// <summary> 本の表紙サムネイル画像列挙 +  (本は分割API(*1)) * 2) </summary>
        HalfCoverThumbnail,
        /// <summary>
        /// These two take implicit values 12 and 13 from their position. Inserting a member above
        /// them, or anywhere in the list, shifts every later value, because all members after
        /// AlbumId are numbered by position.
        /// </summary>
        CheckUploadedOriginal,
        TemporarilySaveDataTop,
    }
}
