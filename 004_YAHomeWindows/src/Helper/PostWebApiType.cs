namespace YAHomeWindows.Helper
{
    /// <summary>
    /// CM API種別(POST)
    /// </summary>
    public enum PostWebApiType
    {
        /// <summary> 追加写真のメタ情報を登録する </summary>
        AddPhotoMeta = 0,
        /// <summary> アルバムの写真のアップロード状況を確認する </summary>
        CheckAlbumUploadedPhoto,
        /// <summary> 共有するアルバムの写真のアップロード状況を確認する </summary>
        CheckAlbumUploadedPhotoShare,
        /// <summary> 写真のアップロード要否を確認する </summary>
        CheckUploadedPhoto,
        /// <summary> 出力画像の合成を要求する </summary>
        CompositionTask,
        /// <summary> 自動レイアウトの写真IDの順番を取得する </summary>
        IOResult,
        /// <summary> ログインする </summary>
        Login,
        /// <summary> 提携先の認証情報でログインする </summary>
        LoginOCAPI,
        /// <summary> オリジナル写真をアップロードする </summary>
        Photo,
        /// <summary> サムネイル写真をアップロードする </summary>
        PhotoThumbnail,
        /// <summary> アルバムの写真の単体解析状態を取得する </summary>
        PollingAnalysisAlbumPhoto,
        /// <summary> 端末写真の単体解析状態を取得する </summary>
        PollingAnalysisDevicePhoto,
        /// <summary> 商品情報を登録する </summary>
        ProductInfo,
        /// <summary> 注文済みアルバム一覧を取得する </summary>
        PurchasedList,
        /// <summary> 保存データを保存する </summary>
        SaveData,
        /// <summary> 保存データを削除する </summary>
        SaveDataListRemove,
        /// <summary> 端末情報ファイルを送信する </summary>
        DeviceInfoFile,
        /// <summary> 注文を確定する </summary>
        OrderConfirm,
        /// <summary> カートを削除する </summary>
        CartDelete,
        /// <summary> 写真データを削除する </summary>
        DeletePhotoData,
        /// <summary> 一時保存データを保存する </summary>
        TemporarilySaveData,
        /// <summary> 一時保存データを削除する </summary>
        TemporarilySaveDataRemove,
        /// <summary> 一時保存データを保存データに変換する </summary>
        SaveDataConvertFromTempData,
    }
}
