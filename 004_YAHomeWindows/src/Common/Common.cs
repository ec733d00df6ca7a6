/*
 * Declares the app's shared enumerations: result and status codes, screen, page and dialog-button
 * kinds, album, task and content kinds, and display and device options. There are no methods or
 * state; each member's integer is fixed at compile time, so renumbering a member changes the
 * integer it casts to. PhotoCustomRendered takes its values from ExifCustomRendered, and three
 * YAContentType members carry a Content attribute.
 */
namespace YAHomeWindows.Common
{
    /// <summary>
    /// The two bases are 10000 apart.
    /// </summary>
    public enum ErrorCodeBase
    {
        /// <summary>
        /// 処理結果が×(テンポラリ用)
        /// </summary>
        ERR_CODE_BASE_FUNC_RESULT = 10000,

        /// <summary>
        /// パラメータが異常
        /// </summary>
        ERR_CODE_BASE_PARAM_ERROR = 20000
    }

    /// <summary>
    /// Every member has an explicit value from 0 to 8, so reordering them keeps each number, and
    /// None is the default value of the type.
    /// </summary>
    public enum YAContentType
    {
        None = 0,
        FAQ = 1,
        About = 2,
        UserPolicy = 3,
        License = 4,
        /// <summary>
        /// Information and Campaign carry Content(2), Recommend carries Content(1), and the
        /// remaining members carry no Content attribute.
        /// </summary>
        [Content(2)]
        Information = 5,
        [Content(1)]
        Recommend = 6,
        [Content(2)]
        Campaign = 7,
        ProductInfo = 8,
    }

    /// <summary>
    /// 写真追加時の枚数制限チェック結果
    /// </summary>
    public enum AddPhotoType
    {
        None = 0,
        Normal = 1,
        Later = 2
    }

    /// <summary>
    /// アルバム種別の列挙型
    /// </summary>
    public enum AlbumType
    {
        /// <summary>
        /// None is 0, so an AlbumType that was never set reads as None rather than as one of the
        /// five data kinds.
        /// </summary>
        None = 0,
        /// <summary>見本データ</summary>
        SampleData = 1,
        /// <summary>作成中のテンポラリデータ</summary>
        TempData = 2,
        /// <summary>編集中のデータ</summary>
        EditData = 3,
        /// <summary>保存したデータ</summary>
        SaveData = 4,
        /// <summary>進化型の購入したオンラインストレージデータ</summary>
        PurchaseData = 5
    }

    /// <summary>
    /// アプリ終了要求種別の列挙型
    /// </summary>
    public enum AppCloseType
    {
        /// <summary>アプリ終了しない</summary>
        No = 0,
        /// <summary>トップメニューに戻る事を要求</summary>
        ReturnTop = 1,
        /// <summary>アプリ終了を要求</summary>
        Close = 2
    }

    /// <summary>
    /// アプリ起動時に行う文字列初期化処理の結果区分
    /// </summary>
    public enum AppInitializeResult
    {
        /// <summary>初期化成功</summary>
        OK = 0,
        /// <summary>初期化失敗</summary>
        Error = 1,
        /// <summary>セーブデータ系ファイルに不備あり</summary>
        SaveDataError = 2
    }

    /// <summary>
    /// 自動レイアウト状態種別の列挙型
    /// </summary>
    public enum AutoLayoutStatus
    {
        /// <summary>自動レイアウトに失敗</summary>
        Failure = -1,
        /// <summary>自動レイアウト処理中</summary>
        Processing = 0,
        /// <summary>自動レイアウトに成功</summary>
        Success = 1
    }

    /// <summary>
    /// バナー種別の列挙型
    /// </summary>
    public enum BannerType
    {
        None = 0,
        Normal = 1,
        NewCoverDesign = 2
    }

    /// <summary>
    /// ダイアログのボタン種別の列挙型
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Only OK is given a value; each later member counts up by one from it, so Close is 1,
        /// OKCancel is 3 and OverWriteNoOverWrite is 14, and inserting a member shifts every value
        /// after it.
        /// </summary>
        OK = 0,
        Close,
        AppClose,
        OKCancel,
        LoginCancel,
        LoginContinue,
        YesNo,
        YesLater,
        CoverSelect,
        SemiAutoSelect,
        ManualSelect,
        RetryCancel,
        Retry,
        CustomText,
        OverWriteNoOverWrite
    }

    /// <summary>
    /// NotComplete is 0, so a default ComposingResultType reads as not complete rather than as OK
    /// or Error.
    /// </summary>
    public enum ComposingResultType
    {
        NotComplete = 0,
        OK = 1,
        Error = 2
    }

    /// <summary>
    /// 日付フォーマット種別の列挙型
    /// </summary>
    public enum DateFormatType
    {
        None = 0,
        Slash = 1,
        Hyphen = 2,
        Dot = 3
    }

    /// <summary>
    /// 年月日種別
    /// </summary>
    public enum DateType
    {
        /// <summary> 年 </summary>
        Year = 0,
        /// <summary> 月 </summary>
        Month = 1,
        /// <summary> 日 </summary>
        Day = 2
    }

    /// <summary>
    /// デザインドローワー状態種別の列挙型。
    /// </summary>
    public enum DrawerStateType
    {
        /// <summary>
        /// Open is 0, so a DrawerStateType that was never assigned reads as Open.
        /// </summary>
        Open = 0,
        Close = 1
    }

    /// <summary>
    /// 環境種別の列挙型
    /// </summary>
    public enum EnvironmentType
    {
        /// <summary>
        /// Development is 0 and is therefore the default value of this type.
        /// </summary>
        Development = 0,
        Staging = 1,
        Production = 2
    }

    /// <summary>
    /// ExpireDate表示種別の列挙型
    /// </summary>
    public enum ExpireDateType
    {
        /// <summary>
        /// The 30-day and 8-day limits in the member comments are not applied by this enum; only
        /// the three values are defined here.
        /// </summary>
        None = 0,
        /// <summary>30日以下</summary>
        Notice = 1,
        /// <summary>8日以下</summary>
        Caution = 2
    }

    /// <summary>
    /// アイコン種別の列挙型
    /// </summary>
    public enum IconType
    {
        None = 0,
        New = 1,
        Recommend = 2,
        Popular = 3,
        Net = 4,
    }

    /// <summary>
    /// ログ出力に使用する画面種別ID
    /// </summary>
    public enum Log_ScreenId
    {
        /// <summary>
        /// None is -1 while Splash is 0, so a default Log_ScreenId is Splash, not None; the screen
        /// values run from 0 to 19 without gaps.
        /// </summary>
        None = -1,
        Splash = 0,
        WalkThrought = 1,
        Top = 2,
        TopCoverDesign = 3,
        Theme = 4,
        Page = 5,
        CoverDesign = 6,
        Term1 = 7,
        Term2 = 8,
        Term3 = 9,
        IO = 10,
        CoverEdit = 11,
        Preview = 12,
        Confirm = 13,
        Edit = 14,
        Cart = 15,
        Folder = 16,
        FinalPreview = 17,
        Tutorial = 18,
        Preference = 19,
    }

    /// <summary>
    /// OSの種類
    /// </summary>
    public enum OSType
    {
        /// <summary>
        /// None is -1, so default(OSType) is IOS.
        /// </summary>
        None = -1,
        IOS = 0,
        Android = 1,
        Windows = 2,
    }

    /// <summary>
    /// 紙の大きさ区分
    /// </summary>
    public enum PaperSizeType
    {
        None = 0,
        A4 = 1,
        A5 = 2
    }

    /// <summary>
    /// 写真のカスタムレンダー（Exif CustomRendered）
    /// </summary>
    public enum PhotoCustomRendered
    {
        /// <summary>値無し</summary>
        UNSET = ExifCustomRendered.None,
        /// <summary>加工なし</summary>
        NONE = ExifCustomRendered.NoEffect,
    }

    /// <summary>
    /// 提携先
    /// </summary>
    public enum RetailerType
    {
        /// <summary>
        /// The values are not contiguous (0, 1, 9, 15, 100) and None is -1, so they cannot serve as
        /// array indexes, and default(RetailerType) is DravoNor.
        /// </summary>
        None = -1,
        DravoNor = 0,
        Norsatix = 1,
        Velbebex = 9,
        Oblemex = 15,
        Zenvilia = 100,
    }

    /// <summary>
    /// 画面の向き
    /// </summary>
    public enum RotateScreenType
    {
        /// <summary>
        /// Vertical is 0 and therefore the default orientation value.
        /// </summary>
        Vertical = 0,
        Horizontal = 1,
    }

    /// <summary>
    /// エラーページ種別
    /// </summary>
    public enum SFCCPageType
    {
        None = 0,
        CartTop = 1,
        PaymentMethod = 2,
        ShippingMethod = 3,
        OrderConfirm = 4,
        OrderComplete = 5,
        Error = 6,
    }

    /// <summary>
    /// AI系呼び出し結果区分
    /// </summary>
    public enum SaveResponseStatus
    {
        /// <summary>
        /// None is -1 and Fail is 0, so a SaveResponseStatus that was never set reads as Fail, not
        /// None.
        /// </summary>
        None = -1,
        Fail = 0,
        Deleted = 1,
        UnauthorizedUser = 2,
        NoSaveData = 3
    }

    /// <summary>
    /// 提供サービス種別
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// HC_A4 and HC_A5 have the same numbers, 1 and 2, as A4 and A5 in PaperSizeType, though
        /// the two enums are not linked here.
        /// </summary>
        None = 0,
        HC_A4 = 1,
        HC_A5 = 2,
    }

    /// <summary>
    /// 解析状態種別の列挙型
    /// </summary>
    public enum SingleAnalysisStatus
    {
        /// <summary>解析処理中</summary>
        Processing = 0,
        /// <summary>解析成功</summary>
        Success = 1
    }

    /// <summary>
    /// ステップ1開始画面種別。
    /// </summary>
    public enum StartScreenType
    {
        /// <summary>
        /// None is -1, so default(StartScreenType) is CoverEdit.
        /// </summary>
        None = -1,
        CoverEdit = 0,
        Tutorial = 1,
        Preview = 2,
        IOProc = 3,
        Cart = 4,
        Preview_WebRestore = 5,
        Preview_LocalRestore = 6,
        Cart_Order = 7,
        Cart_Reorder = 8
    }

    /// <summary>
    /// タスク実行状態の列挙型
    /// </summary>
    public enum TaskExecStatus
    {
        /// <summary>
        /// None is 0, so a default TaskExecStatus is none of the four run states.
        /// </summary>
        None = 0,
        /// <summary>実行待機中</summary>
        Ready = 1,
        /// <summary>実行中</summary>
        Running = 2,
        /// <summary>実行完了</summary>
        Completed = 3,
        /// <summary>キャンセルされた</summary>
        Delete = 4
    }

    /// <summary>
    /// タスク種別の列挙型
    /// </summary>
    public enum TaskType
    {
        None = 0,
        /// <summary>表示</summary>
        Display = 1,
        /// <summary>仕立て</summary>
        Make = 2
    }

    /// <summary>
    /// テーマ種別
    /// </summary>
    public enum Theme
    {
        /// <summary>
        /// Nomal is 0 and is therefore the default Theme value.
        /// </summary>
        Nomal = 0,
        Travel = 1,
        Wedding = 2,
        Stuffed = 3
    }

    /// <summary>
    /// ログイン状態種別
    /// </summary>
    public enum UserStates
    {
        /// <summary>
        /// Login is 0, so a default UserStates reads as logged in.
        /// </summary>
        Login = 0,
        Logout = 1
    }

    /// <summary>
    /// Web API アクセスの処理結果列挙型
    /// </summary>
    public enum WebDataAccessResult
    {
        /// <summary>正常に終了</summary>
        Success = 0,
        /// <summary>先入力エラー</summary>
        Fail = -1,
        /// <summary>引数エラー</summary>
        IllegalParameter = -10,
        /// <summary>アクセスがタイムアウト</summary>
        WebAccessTimeout = -20,
        /// <summary>受信データなし</summary>
        ReciveNoData = -30,
        /// <summary>未対応のファイル形式のデータを受信</summary>
        ReceiveUnsopportImageFormat = -40,
        /// <summary>不明のエラー</summary>
        UnknownError = -99,
    }
}
