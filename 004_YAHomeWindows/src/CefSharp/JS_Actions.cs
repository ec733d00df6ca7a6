namespace YAHomeWindows.CefSharp
{
	/// <summary>
	/// JSに発信可能なアクション一覧
	/// </summary>
	public class JS_Actions
	{
		/// <summary>
		/// ログインチェック
		/// </summary>
		public const string LOGIN_CHECK = "/back2/api/logincheck";

		/// <summary>
		/// ログイン画面表示
		/// </summary>
		public const string LOGIN_SCREEN = "/back2/api/loginscreen";

		/// <summary>
		/// 再度ログインを促すダイアログを表示
		/// </summary>
		public const string RE_LOGIN = "/back2/api/relogin";

		/// <summary>
		/// 写真範囲選択画面表示
		/// </summary>
		public const string SELECT_TERM_SCREEN = "/back2/api/selecttermscreen";

		/// <summary>
		/// サムネイル画像データ取得
		/// </summary>
		public const string PHOTO_THUMBNAIL = "/back2/api/photothumbnail";

		/// <summary>
		/// 写真一覧画面表示
		/// </summary>
		public const string PHOTO_LIST_SCREEN = "/back2/api/photolistscreen";

		/// <summary>
		/// 写真情報のリスト
		/// </summary>
		public const string PHOTO_INFO = "/back2/api/photoinfo";

		/// <summary>
		/// オリジナル画像のアップロード開始
		/// </summary>
		public const string UPLOAD_ORIGINAL_PHOTO = "/back2/api/uploadoriginalphoto";

		/// <summary>
		/// オリジナル画像のアップロードを即時開始
		/// </summary>
		public const string UPLOAD_ORIGINAL_PHOTO_NOW = "/back2/api/uploadoriginalphotonow";

		/// <summary>
		/// 現在編集中の期間に存在するオリジナルの写真チェック
		/// </summary>
		public const string EXISTING_PHOTO_CHECK = "/back2/api/existingphotocheck";

		/// <summary>
		/// ローカル保存データ全削除
		/// </summary>
		public const string LOCAL_SAVE_DATA_FORCE = "/back2/api/localsavedata/force";

		/// <summary>
		/// 指定画面へ遷移後、翌年アルバムデータ全削除
		/// </summary>
		public const string TOP_SCREEN = "/back2/api/topscreen";

		/// <summary>
		/// チュートリアルステータス取得
		/// </summary>
		public const string TUTORIAL_STATUS = "/back2/api/gettutorialstatus";

		/// <summary>
		/// カートに追加(SaveId指定)
		/// </summary>
		public const string ADD_CART = "/back2/api/addcart";

		/// <summary>
		/// WebViewをフルスクリーンにする
		/// </summary>
		public const string ALBUM_EDIT_DATA = "/back2/api/albumeditdata";

		/// <summary>
		/// 網掛け写真一覧画面印刷
		/// </summary>
		public const string PRINT_IMAGE_IDS = "/back2/api/printimageids";

		/// <summary>
		/// アナリティクスログ送信
		/// </summary>
		public const string SEND_ANALYTICS_LOG = "/back2/api/analyticslog";

		/// <summary>
		/// 【JavaScriptイベント】プレビュー画面遷移
		/// </summary>
		public const string CART_BOOK_PREVIEW_ENTRY = "/front2/orderedpreview/startpc";

		/// <summary>
		/// 【JavaScriptイベント】カートで予定冊数選択画面開始
		/// </summary>
		public const string CART_ORDER_COUNT_SELECT_ENTRY = "/front2/cartordercountselectentry";

		/// <summary>
		/// 【JavaScriptイベント】初期スクリーン起動
		/// </summary>
		public const string SCREEN_START = "/front2/screen/start";

		/// <summary>
		/// 【JavaScriptイベント】保存データ復元スクリーン起動
		/// </summary>
		public const string SCREEN_RESTORE = "/front2/screen/restore";

		/// <summary>
		/// 【JavaScriptイベント】ローカル保存データ復元スクリーン起動
		/// </summary>
		public const string SCREEN_LOCAL_RESTORET = "/front2/screen/localrestore";
	}
}
