/*
 * Keeps the bookshelf's display state as a single shared instance: blog entries from remote config
 * plus a sample item built from the first of them, the latest temporary save, the saved edits, and
 * the purchased albums. Initialize must run first, because it creates the collections that the
 * update methods later clear and fill and stores the window whose dispatcher they use. UpdateAsync
 * runs three refreshes at once; each one fetches data on a pool thread and builds controls through
 * that dispatcher. Controls created here report changes to AlbumItem_Updated, which reruns the
 * matching refresh and then raises Updated, while AlbumController updates are passed on as Updated
 * straight away.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YAHomeWindows.View.Shared;
using YALog;
using YAHomeWindows.Utility;
using YAHomeWindows.Properties;
using YAHomeWindows.RemoteConfig;

namespace YAHomeWindows.Controller
{
    /// <summary>
    /// 本棚のコントローラ
    /// </summary>
    public class BookshelfController
    {
        /// <summary>
        /// シングルトンのインスタンス
        /// </summary>
        private static readonly BookshelfController mInstance = new BookshelfController();

        /// <summary>
        /// Singleton インスタンス
        /// </summary>
        public static BookshelfController Instance
        {
            get
            {
                // The instance is built during type initialization, and the private constructor
                // sets nothing, so every collection stays null until Initialize runs.
                return mInstance;
            }
        }

        /// <summary>
        /// アプリケーション ウィンドウ（MainWindow）
        /// </summary>
        DependencyObject mParentWindow;

        /// <summary>
        /// ダウンロードしたサンプル情報
        /// </summary>
        private TopBlogListData mSampleData;

        #region イベント定義

        /// <summary>
        /// 更新処理イベント
        /// </summary>
        /// <param name="albumType"></param>
        public delegate void UpdatedEventHandler(AlbumType albumType);

        /// <summary>
        /// 更新処理イベント
        /// </summary>
        public event UpdatedEventHandler Updated;

        #endregion

        /// <summary>
        /// 一時保存データが存在するかどうか
        /// </summary>
        public bool HasTempData
        {
            get
            {
                // UpdateTempDataAsync sets TempData to null whenever it finds no usable save, so
                // this reads as "a parsable, non-expired temporary save was found on the last
                // refresh".
                return (TempData != null);
            }
        }

        /// <summary>
        /// 編集データが存在するかどうか
        /// </summary>
        public bool HasSaveData
        {
            get
            {
                // SaveData holds only the first entry of the server's save list, so this is true
                // whenever that list had at least one entry.
                return (SaveData != null);
            }
        }

        /// <summary>
        /// 全ブログ アイテムが存在するかどうか
        /// </summary>
        public bool HasSampleItemList
        {
            get
            {
                // A lifted comparison of a null count with 0 gives false, so this is false both
                // before Initialize and when the list is empty.
                return (SampleItemList?.Count > 0);
            }
        }

        /// <summary>
        /// 全編集中の一覧アイテムが存在するかどうか
        /// </summary>
        public bool HasSaveItemList
        {
            get
            {
                // The first saved entry lives in SaveData and not in this list, so with exactly
                // one saved edit HasSaveData is true while this is false.
                return (SaveItemList?.Count > 0);
            }
        }

        /// <summary>
        /// 購入済みの一覧アイテムが存在するかどうか
        /// </summary>
        public bool HasPurchaseItemList
        {
            get
            {
                return (PurchaseItemList?.Count > 0);
            }
        }

        /// <summary>
        /// 購入済みの一覧データが存在するかどうか
        /// </summary>
        public bool HasPurchaseDataList
        {
            get
            {
                // UpdatePurchaseDataListAsync can replace the list with whatever the server
                // returned, so a null list is treated the same as an empty one.
                return (PurchaseDataList?.Count > 0);
            }
        }

        /// <summary>
        /// 本棚に表示するサンプル 
        /// </summary>
        public SampleItemControl SampleData
        {
            get;
            set;
        }

        /// <summary>
        /// 本棚に表示する一時保存データ 
        /// </summary>
        public EditAlbumItemControl TempData
        {
            get;
            set;
        }

        /// <summary>
        /// 本棚に表示する編集中データ 
        /// </summary>
        public EditAlbumItemControl SaveData
        {
            get;
            set;
        }

        /// <summary>
        /// 本棚に表示するブログ一覧 
        /// </summary>
        public ObservableCollection<BlogItemControl> SampleItemList
        {
            get;
            set;
        }

        /// <summary>
        /// 本棚に表示する編集中の一覧 
        /// </summary>
        public ObservableCollection<AlbumItemControl> SaveItemList
        {
            get;
            set;
        }

        /// <summary>
        /// 本棚に表示する購入済みの一覧 
        /// </summary>
        public ObservableCollection<AlbumItemControl> PurchaseItemList
        {
            get;
            set;
        }

        /// <summary>
        /// 購入済みの一覧
        /// </summary>
        public List<PurchaseData> PurchaseDataList
        {
            get;
            set;
        }

        /// <summary>
        /// 初期化したかどうか
        /// </summary>
        public bool Initialized
        {
            // Only Initialize sets this, as its last step, and nothing here sets it back to false.
            get;
            private set;
        } = false;

        /// <summary>
        /// 大表示かどうか
        /// </summary>
        public bool IsLarge
        {
            get;
            private set;
        }


        /// <summary>
        /// privateコンストラクタ
        /// </summary>
        private BookshelfController()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="parentWindow">親ウィンドウ</param>
        public void Initialize(DependencyObject parentWindow)
        {
            mParentWindow = parentWindow;

            SampleItemList = new ObservableCollection<BlogItemControl>();
            SaveItemList = new ObservableCollection<AlbumItemControl>();
            PurchaseItemList = new ObservableCollection<AlbumItemControl>();
            PurchaseDataList = new List<PurchaseData>();
            // The size flag is copied once here, and every blog and album control created
            // afterwards is built with this value.
            IsLarge = WindowController.Instance.IsLarge;

            // The loop builds one BlogItemControl per remote-config entry, keeping their order,
            // and the entry at index 0 is also kept as the source for the sample item.
            var topBlogList = RemoteConfigAccessor.Instance.TopBlogList;

            for (var i = 0; i < topBlogList.Data.Count; i++)
            {
                var topBlogListData = topBlogList.Data[i];

                var item = CreateBlogItem(topBlogListData);
                SampleItemList.Add(item);
                
                if (i == 0)
                {
                    mSampleData = topBlogListData;
                }
            }

            // If the remote list is empty on the first call, mSampleData is still null here, and
            // CreateSampleItem falls back to its placeholder.
            SampleData = CreateSampleItem(mSampleData);

            // アルバム操作（コピー、一時保存の期限切れ）による更新を受け取る
            AlbumController.Instance.Updated += Album_Updated;

            Initialized = true;
        }

        /// <summary>
        /// (イベントハンドラ) 編集者から更新した時に発生するイベント
        /// </summary>
        public void Album_Updated(AlbumType albumType)
        {
            // Only passes the album type on; nothing is reloaded here, so listeners decide what to
            // refresh.
            Updated?.Invoke(albumType);
        }

        /// <summary>
        /// リトライダイアログのイベント追加
        /// </summary>
        private void AddRetryDialogEvent()
        {
            // Removing before adding keeps at most one subscription. Without it, repeated calls
            // would attach the handler again and show one dialog for each copy.
            TempSaveDataHelper.OnRetryDialog -= ShowRetryDialog;
            TempSaveDataHelper.OnRetryDialog += ShowRetryDialog;
        }

        /// <summary>
        /// リトライダイアログのイベント削除
        /// </summary>
        private void DeleteRetryDialogEvent()
        {
            // Detached right after the fetch, so the retry dialog is wired up only while a
            // temporary-save fetch is running.
            TempSaveDataHelper.OnRetryDialog -= ShowRetryDialog;
        }

        /// <summary>
        /// リトライダイアログを表示する
        /// </summary>
        /// <returns></returns>
        private bool ShowRetryDialog()
        {
            string message = Resources.ID000_03;
            // The dialog's boolean result goes back to TempSaveDataHelper through its
            // OnRetryDialog event.
            return DialogController.Instance.ShowInfoDialog(message, ButtonType.RetryCancel);
        }

        /// <summary>
        /// 新しい Blogアイテムを作成する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private BlogItemControl CreateBlogItem(TopBlogListData data)
        {
            YALog.AppLog.Instance.Trace("@@@@@@@@@@@@ CreateBlogItem");

            // Each blog item gets the size flag at construction. The image is created from the
            // entry's ImageUrl, and the title is kept as received, line breaks included.
            return new BlogItemControl(IsLarge)
            {
                Header = data.Header,
                Title = data.Title,
                RedirectUrl = data.RedirectUrl,
                BlogImage = BitmapImageUtil.Create(data.ImageUrl, 0),
            };
        }

        /// <summary>
        /// 新しい Bookアイテムを作成する
        /// </summary>
        /// <param name="bookData"></param>
        /// <returns></returns>
        private EditAlbumItemControl CreateEditAlbumItem(SaveData bookData)
        {
            YALog.AppLog.Instance.Trace("@@@@@@@@@@@@ CreateEditAlbumItem");
            // The album type is always TempData; UpdateTempDataAsync is the only caller here.
            return new EditAlbumItemControl(AlbumType.TempData, bookData);
        }

        /// <summary>
        /// 新しい SampleAlbumItem を作成する
        /// </summary>
        private SampleItemControl CreateSampleItem(TopBlogListData data)
        {
            // Without data, the sample shows empty texts and a sample.png loaded through a WPF
            // siteoforigin pack URI, which resolves against the application's location.
            if (data == null)
            {
                // データがない場合はダミーの情報を入れる
                return new SampleItemControl()
                {
                    Header = "",
                    Title = "",
                    RedirectUrl = "",
                    SampleImage = BitmapImageUtil.Create("pack://siteoforigin:,,,/Resources/common/sample.png", 0),
                };
            }

            return new SampleItemControl()
            {
                Header = data.Header,
                Title = data.Title.Replace("\n", " "),
                RedirectUrl = data.RedirectUrl,
                SampleImage = BitmapImageUtil.Create(data.ImageUrl, 0),
            };
        }

        /// <summary>
        /// 更新処理を行う
        /// </summary>
        /// <returns></returns>
        public async Task UpdateAsync()
        {
            // All three refreshes start together; WhenAll completes once every one has finished
            // and surfaces any exceptions they threw.
            await Task.WhenAll(new List<Task>()
            {
                UpdateTempDataAsync(),
                UpdateSaveDataListAsync(),
                UpdatePurchaseDataListAsync()
            }.ToArray());
        }

        /// <summary>
        /// 最新の一時保存データを更新する
        /// </summary>        
        public async Task UpdateTempDataAsync()
        {
            AppLog.Instance.Trace("@@@@ 一時保存を更新する");

            // The fetch runs on a pool thread and the UI work is sent back through
            // Dispatcher.Invoke. If mParentWindow is null, the fetched data is dropped and
            // TempData keeps its old value.
            await Task.Run(async () =>
            {
                AddRetryDialogEvent();
                // 最新の一時データ取得
                var saveData = await TempSaveDataHelper.GetTempSaveDataAsync();
                DeleteRetryDialogEvent();

                // ↑はバックグラウンド処理 

                mParentWindow?.Dispatcher.Invoke(() =>
                {
                    // There are three ways out that leave TempData null: no save exists, the
                    // expiry string cannot be parsed, or the user confirms that the save has
                    // expired.
                    if (saveData == null)
                    {
                        // 保存データがなかった
                        AppLog.Instance.Trace("@@@@ 保存なし");
                        TempData = null;
                        return;
                    }

                    // 保存データがあった
                    AppLog.Instance.Trace("@@@@ 保存あり");

                    // ExpireDate is a string; a result without a value means the converter could
                    // not parse it.
                    var expireData = DateTimeUtil.ConvertStrToDateTime(saveData.ExpireDate);
                    if (!expireData.HasValue)
                    {
                        AppLog.Instance.Trace("@@@@ 保存なし");
                        TempData = null;
                        return;
                    }

                    // 有効期限を確認して、切れていたらアラートを表示する
                    if (!CheckLocalExpireDate(expireData.Value))
                    {
                        AppLog.Instance.Trace("@@@@ 保存期間切れ...");
                        TempData = null;
                        return;
                    }

                    // アルブムIDを設定しておく
                    UserSettings settings = UserSettingsAccessor.Instance.Settings;
                    // The album and save IDs are written to user settings only after the save has
                    // passed both expiry checks, so the settings point at the save being shown.
                    settings.AlbumId = saveData.AlbumId;
                    settings.SaveId = saveData.SaveId;

                    var albumControl = CreateEditAlbumItem(saveData);
                    // Subscribing sends this control's later changes to AlbumItem_Updated, which
                    // reloads the temporary save again.
                    albumControl.Updated += AlbumItem_Updated;
                    TempData = albumControl;


                });
            });
        }

        /// <summary>
        /// ローカル保存データの有効期限を確認
        /// </summary>
        /// <param name="expireDate">有効期限日付</param>
        /// <returns>継続：true、中断：false</returns>
        public bool CheckLocalExpireDate(DateTime expireDate)
        {
            // When CheckLocalSaveExpireDate reports the date as past, a confirm dialog is shown.
            // The method returns false only when the save has expired and the user confirms; if
            // the user declines, it returns true and the expired save is still displayed.
            if (UserSettingsAccessor.Instance.Settings.CheckLocalSaveExpireDate(expireDate))
            {
                // 有効期限を超過している場合
                string message = Resources.ID001_10;
                if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.Close))
                {
                    // はい → サーバー保存
                    UserSettingsAccessor.Instance.SaveTempSaveData();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 最新の編集データ一覧を更新する
        /// </summary>
        public async Task UpdateSaveDataListAsync()
        {
            YALog.AppLog.Instance.Trace("@@@@ 編集一覧を更新する");
            // The reset happens on the calling thread before any background work, so the UI shows
            // no saves until the new results arrive.
            SaveData = null;
            SaveItemList.Clear();

            await Task.Run(async () =>
            {
                // A new accessor is created for each refresh and disposed once the fetch has
                // finished.
                using (var accessor = new WebApiAccessor())
                {
                    // 最新の編集一覧を取得
                    var loginInfo = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
                    // Without login info nothing is fetched, and the lists stay as they were
                    // cleared above.
                    if (loginInfo != null)
                    {
                        var response = await accessor.GetSaveDataListAsync(loginInfo);
                        // A failed response or an empty list also leaves the cleared state in
                        // place.
                        if (response.CheckResponse())
                        {
                            if (response.SaveDataList?.Count > 0)
                            {
                                mParentWindow?.Dispatcher.Invoke(() =>
                                {
                                    for (var i = 0; i < response.SaveDataList.Count; i++)
                                    {
                                        var data = response.SaveDataList[i];
                                        data.Token = loginInfo.Token;
                                        // ItemId is the entry's position in the server list, so
                                        // the third entry gets 2.
                                        data.ItemId = i;
                                        // The expiry string is replaced in place with its
                                        // local-time form; these objects come fresh from the
                                        // response each time, so each one is converted only once.
                                        data.ExpireDate = DateTimeUtil.ConvertUtcToLocalTime(data.ExpireDate);

                                        // ※UI作成： 一時保存データ
                                        // 0番目に表示する
                                        if (i == 0)
                                        {
                                            // Entry 0 becomes SaveData with type EditData and is
                                            // skipped by the list, so four entries give SaveData
                                            // plus three list items.
                                            var saveDataControl = new EditAlbumItemControl(AlbumType.EditData, data);
                                            saveDataControl.Updated += AlbumItem_Updated;
                                            SaveData = saveDataControl;
                                            continue;
                                        }

                                        // ※UI作成：　2件目以降は通常の編集データ
                                        var albumControl = new AlbumItemControl(AlbumType.SaveData, data, IsLarge);
                                        // Changes from these controls come back through
                                        // AlbumItem_Updated as SaveData, which reloads this whole
                                        // list.
                                        albumControl.Updated += AlbumItem_Updated;
                                        SaveItemList.Add(albumControl);
                                    }
                                });
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 最新の注文一覧を更新する
        /// </summary>
        public async Task UpdatePurchaseDataListAsync()
        {
            YALog.AppLog.Instance.Trace("@@@@ 注文一覧を更新する");
            // The reset happens on the calling thread, and a failed fetch or missing login leaves
            // this list empty.
            PurchaseDataList.Clear();

            // 以下、最新のPurchaseDataListを取得する処理・・・
            await Task.Run(async () =>
            {
                using (var accessor = new WebApiAccessor())
                {
                    // 最新の注文一覧を取得
                    var loginInfo = UserSettingsAccessor.Instance.Settings.UserInfo.Login;
                    if (loginInfo != null)
                    {
                        var response = await accessor.PostPurchasedListAsync(loginInfo);
                        if (response.CheckResponse())
                        {
                            // The whole list reference is replaced from the pool thread without
                            // going through the dispatcher, and the server's list can be null.
                            PurchaseDataList = response.PurchasedList;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 注文一覧からUIを作成して返す
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<AlbumItemControl> CreatePurchaseItemList()
        {
            // Returns null rather than an empty collection when there are no purchases, so callers
            // must check for null.
            if (PurchaseDataList == null || PurchaseDataList.Count == 0)
            {
                return null;
            }
            var purchaseItemList = new ObservableCollection<AlbumItemControl>();

            // The controls are built synchronously on the UI thread. If mParentWindow is null, an
            // empty collection is returned.
            mParentWindow?.Dispatcher.Invoke(() =>
            {
                try
                {
                    WaitWallController.Instance.ShowWaitWall();
                    // DoEvents lets the wait wall render before the loop keeps the UI thread busy.
                    DispatcherUtil.DoEvents();

                    for (var i = 0; i < PurchaseDataList.Count; i++)
                    {
                        var data = PurchaseDataList[i];
                        // ItemId and EditDate are changed on the shared PurchaseData objects. A
                        // second call does not shift the time again, because ToLocalTime returns a
                        // value whose Kind is already Local unchanged.
                        data.ItemId = i;
                        data.EditDate = data.EditDate.ToLocalTime();        // UTCなので表示用にローカル時間に変換

                        // UI作成
                        var albumControl = new AlbumItemControl(AlbumType.PurchaseData, data, IsLarge);
                        purchaseItemList.Add(albumControl);
                    }
                }
                finally
                {
                    // Because this is in finally, the wait wall is hidden even if building a
                    // control throws.
                    WaitWallController.Instance.HideWaitWall();
                    DispatcherUtil.DoEvents();
                }

            });
            return purchaseItemList;
        }

        /// <summary>
        /// (イベントハンドラ) 編集者から更新した時に発生するイベント
        /// </summary>
        private async void AlbumItem_Updated(AlbumType albumType)
        {
            YALog.AppLog.Instance.Trace("+++++++++++++++++++++++++++++++++++");

            // Types other than these three, such as EditData from the first saved entry, reload
            // nothing but still raise Updated.
            switch (albumType)
            {
                case AlbumType.TempData:
                    await UpdateTempDataAsync();
                    break;

                case AlbumType.SaveData:
                    await UpdateSaveDataListAsync();
                    break;

                case AlbumType.PurchaseData:
                    await UpdatePurchaseDataListAsync();
                    break;
            }

            // Raised only after the matching refresh has been awaited, so listeners see the
            // reloaded data.
            Updated?.Invoke(albumType);
        }

        /// <summary>
        /// イベント ハンドラの追加
        /// </summary>
        private void AddEventHandler()
        {
        }

        /// <summary>
        /// イベント ハンドラの削除
        /// </summary>
        private void RemoveEventHandler()
        {
        }

    }
}
