/*
 * Builds and runs the application's top page. At construction it fills the banner area, the
 * drawer's external links and the left pane's content areas from remote configuration, then
 * decides whether to show the news badge. Page_Loaded and the bookshelf Updated event both lead to
 * ChangeStateAsync, which refreshes album information and switches four areas between logged-in
 * and logged-out views behind a wait wall. On the first load only, a background task checks the
 * stored login, handles a failed automatic login, and offers to resume a locally saved album now
 * or later, saving it to the server or temporary storage before any restore. AfterFunction runs
 * after page navigation: it resets pages, then clears the local save or keeps it depending on
 * whether navigation went ahead.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Helper;
using YAHomeWindows.Model;
using YAHomeWindows.Model.Response;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.View.Shared;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// トップページ
    /// </summary>
    public partial class TopPage : PageBase
    {
        /// <summary>
        /// The top page has no back target, and moving forward leads to the Theme page.
        /// </summary>
        public override PageType BackPageType => PageType.None;

        public override PageType CurrentPageType => PageType.Top;

        public override PageType NextPageType => PageType.Theme;

        /// <summary>
        /// Becomes true only when the first load's startup task has finished FirstCheckLocalSave,
        /// so later loads skip the login and local-save checks; if that task throws earlier, it
        /// stays false and the next load runs them again.
        /// </summary>
        public bool LocalSaveDataChecked { get; private set; }
        /// <summary>
        /// Id of the newest news item. CreateContentItem writes it while SetExternalLink builds the
        /// Information area, and CheckLatestInformation compares it with the id stored in the badge
        /// settings.
        /// </summary>
        private string mLatestContentId = string.Empty;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TopPage() : base()
        {
            // Named XAML elements such as BannerArea, DrawerMenu and LeftPane exist only after
            // InitializeComponent, and InitializePage uses all of them.
            InitializeComponent();
            InitializePage();
        }

        /// <summary>
        /// ページの初期化
        /// </summary>
        public override void InitializePage()
        {
            screenId = Log_ScreenId.Top;

            // バナー
            SetBannerList();

            // 外部リンク
            SetExternalLink();

            // ドロワーメニューの初期化
            SetDrawerMenu();

            // CheckLatestInformation must follow SetExternalLink, because only building the
            // Information content area fills mLatestContentId; called earlier, it would compare
            // the saved id with an empty one.
            if (CheckLatestInformation())
            {
                YALog.AppLog.Instance.Info("新しいお知らせがありました");
            }
            else
            {
                YALog.AppLog.Instance.Trace("新しいお知らせはありません");
            }

            // アルバム情報の更新時
            BookshelfController.Instance.Updated += Bookshelf_Updated;
        }

        /// <summary>
        /// ローカル保存データの有無の確認
        /// （起動時のみ）
        /// </summary>
        /// <returns></returns>
        private async Task FirstCheckLocalSave()
        {
            var appName = "起動時のローカル保存チェック";
            YALog.AppLog.Instance.Start(appName);

            var settings = UserSettingsAccessor.Instance.Settings;
            // Runs on a thread-pool thread from Page_Loaded's startup task; nothing happens unless
            // the settings report local save data.
            if (settings.HasLocalSaveData)
            {
                YALog.AppLog.Instance.Trace("ローカル保存が見つかりました");
                var bookData = GetLocalDataBookData(settings);
                if (bookData == null)
                {
                    return;
                }

                // 「通常再開」か「後から再開」を確認する
                string message = Properties.Resources.ID001_01;
                // Yes means resume now: save, then restore into the editor. The other button means
                // resume later: save only and stay on the top page.
                if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.YesLater))
                {
                    YALog.AppLog.Instance.Trace("通常再開 -> 編集ページへ");
                    await SelectEditRestart(settings, bookData);
                }
                else
                {
                    YALog.AppLog.Instance.Trace("後から再開 -> TOPページへ");
                    await SelectEditLater(settings, bookData);
                }
                
                // Refreshes the page whichever choice was made, including when the resume save
                // returned no id.
                ChangeStateAsync();
            }
        }
        /// <summary>
        /// Restores only when the save yields a non-empty id. That id is written into
        /// bookData.SaveId so DoRestore's logged-in branch can use it.
        /// </summary>
        private async Task SelectEditRestart(YAHomeWindows.Model.UserSettings settings, BookDataBase bookData)
        {
            var saveId = await SaveLocalSaveData(settings, bookData);
            if (string.IsNullOrEmpty(saveId))
            {
                return;
            }
            bookData.SaveId = saveId;
            DoRestore(settings, bookData);
        }

        /// <summary>
        /// Keeps the work by saving it without restoring; the returned id is discarded.
        /// </summary>
        private async Task SelectEditLater(YAHomeWindows.Model.UserSettings settings, BookDataBase bookData)
        {
            // リストア前に、ローカル保存を退避する
            await SaveLocalSaveData(settings, bookData);
        }

        /// <summary>
        /// Copies the album id, save id and share setting from the user settings. Token is null
        /// when there is no Login object, but a null UserInfo would throw here.
        /// </summary>
        private BookDataBase GetLocalDataBookData(YAHomeWindows.Model.UserSettings settings)
        {
            return new BookDataBase()
            {
                AlbumId = settings.AlbumId,
                Token = settings.UserInfo.Login?.Token,
                SaveId = settings.SaveId,
                Share = settings.Share
            };
        }

        /// <summary>
        /// ログインとローカル保存有無に応じたローカル保存を行う
        /// （ログインかつローカル保存ありの場合、ローカル保存は消す）
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="bookData"></param>
        /// <returns>saveId Or string.Empty</returns>
        private async Task<string> SaveLocalSaveData(YAHomeWindows.Model.UserSettings settings, BookDataBase bookData)
        {
            // Logged-in users save through UpdateSaveDataAsync with the book data and settings.
            // Otherwise UpdateTempSaveDataAsync is called with neither, so bookData only matters
            // when the user is logged in.
            if (settings.UserInfo.IsLogin)
            {
                YALog.AppLog.Instance.Trace($"<<<< ログイン済 >>>>");
                return await AlbumController.Instance.UpdateSaveDataAsync(bookData, settings);
            }
            else
            {
                YALog.AppLog.Instance.Trace($"<<<< 未ログイン >>>>");
                return await AlbumController.Instance.UpdateTempSaveDataAsync();
            }
        }

        private void DoRestore(YAHomeWindows.Model.UserSettings settings, BookDataBase bookData)
        {
            // Dispatcher.Invoke moves the restore onto the UI thread, since this runs from the
            // background startup task. A web restore for a logged-in user needs both AlbumId and
            // SaveId, and nothing is restored if either is empty; a logged-out user always gets
            // the local restore.
            Dispatcher.Invoke(() =>
            {
                if (settings.UserInfo.IsLogin)
                {
                    if (!string.IsNullOrEmpty(bookData.AlbumId) && !string.IsNullOrEmpty(bookData.SaveId))
                    {
                        PageController.Instance.DoWebRestore(bookData);
                    }
                }
                else
                {
                    PageController.Instance.DoLocalRestore(bookData);
                }
            });
        }

        /// <summary>
        /// 既存の状態を確認する
        /// </summary>
        /// <returns></returns>
        private bool CheckLogin()
        {
            // Treats the login as valid when the user is logged in or CheckNoEncryptedLoginData
            // returns true; a false result sends the startup task to FailAutoLogin.
            var userInfo = UserSettingsAccessor.Instance.Settings.UserInfo;
            if (userInfo.IsLogin)
            {
                return true;
            }
            else if (userInfo.CheckNoEncryptedLoginData())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 自動ログインの失敗時
        /// </summary>
        protected void FailAutoLogin()
        {
            // The local save data is deleted first, even when no message follows. This runs before
            // FirstCheckLocalSave in the startup task.
            var settings = UserSettingsAccessor.Instance.Settings;

            // ローカル保存を削除する
            settings.DeleteLocalSaveData();

            // メッセージを表示して再ログインに誘導する
            if (settings.UserInfo?.UseAutoLogin == false)
            {
                // Only an explicit false returns silently. A null UserInfo makes the comparison
                // false, so the user is still asked to log in again.
                YALog.AppLog.Instance.Trace("自動ログインに失敗：自動ログインチェックなし");
                return;
            }
            string message = Properties.Resources.ID000_20;
            if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.LoginCancel))
            {
                // The wait wall is hidden before the login dialog opens. After a successful login,
                // ChangeStateAsync shows its own wall while the page refreshes.
                WaitWallController.Instance.HideWaitWall();

                // ログイン・新規登録ページに遷移する
                if (DialogController.Instance.ShowLoginDialog(false))
                {
                    // ログイン状態を反映する
                    ChangeStateAsync();
                    YALog.AppLog.Instance.Trace("自動ログインに失敗：再ログイン：ログイン：OK");
                }
                else
                {
                    YALog.AppLog.Instance.Trace("自動ログインに失敗：再ログイン：ログイン：キャンセル");
                }
            }
            else
            {
                YALog.AppLog.Instance.Trace("自動ログインに失敗：再ログイン：キャンセル");
            }
        }

        /// <summary>
        /// アルバム情報が更新された時に呼び出される
        /// </summary>
        /// <param name="albumType"></param>
        private void Bookshelf_Updated(AlbumType albumType)
        {
            // 現在の状態から見た目を変える
            ChangeStateAsync();
        }

        /// <summary>
        ///  ページ遷移後
        /// </summary>
        public override bool AfterFunction(object sender)
        {
            // Navigation counts as successful only once the pages have been reset; an exception
            // anywhere in the try block leaves result false.
            bool result = false;
            try
            {
                YALog.AppLog.Instance.Trace("★★★ ChangeLoginState ★★★");

                // 【トップ画面で発生】2冊目保存(ログイン要求)
                if (!LoginHelper.IsLogin && BookshelfController.Instance.HasTempData)
                {
                    // メッセージボックス表示
                    string message = Properties.Resources.ID001_02;
                    // A logged-out user with temporary album data must log in first. Declining the
                    // message or cancelling the login leaves result false.
                    if (DialogController.Instance.ShowConfirmDialog(message, ButtonType.LoginCancel))
                    {
                        // ログイン・新規登録ページへ遷移
                        if (DialogController.Instance.ShowLoginDialog(true))
                        {
                            YALog.AppLog.Instance.Trace("[1]2冊目保存 >> ログイン：OK");
                            PageController.Instance.ResetPage();
                            result = true;
                        }
                        else
                        {
                            YALog.AppLog.Instance.Trace("[2]2冊目保存 >> ログイン：キャンセル");
                        }
                    }
                    else
                    {
                        YALog.AppLog.Instance.Trace("[3]2冊目保存 >> キャンセル");
                    }
                }
                else
                {
                    // The user is logged in or has no temporary data, so the pages are reset
                    // straight away.
                    PageController.Instance.ResetPage();
                    result = true;
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex, "●アルバムIDの更新に失敗しました。");
            }

            // Success clears the local save data. Failure keeps it, but resets the cover-select
            // skip flag and saves the settings.
            if (result)
            {
                // ローカル保存データがあったら、ページ遷移成功で必ず消す
                UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
            }
            else
            {
                // 何もせず戻ったら、表紙選択のスキップ状態をfalseで保存する
                UserSettingsAccessor.Instance.Settings.CoverSelectPage.IsSkipped = false;
                UserSettingsAccessor.Instance.Save();
            }

            return result;
        }

        /// <summary>
        /// バナーの表示状態を設定する
        /// </summary>
        private void SetBannerList()
        {
            try
            {
                YALog.AppLog.Instance.Start();

                var bannerList = RemoteConfigAccessor.Instance.TopBannerList;
                int interval = ApplicationSettingsAccessor.Instance.Settings.SystemInfo.BannerInterval;

                // The NoImage placeholder replaces the banner control when the remote banner list
                // is not initialised or has no data.
                if (!bannerList.IsInitialized || bannerList.Data == null)
                {
                    // データがnullの場合、TopPageのエリアに「NoImage」を表示する
                    this.BannerArea.NoImage.Visibility = Visibility.Visible;
                }
                else
                {
                    // The click handler is attached before InitializeControl receives the banner
                    // data and the interval from application settings.
                    var banner = new BannerListControl(screenId);

                    banner.NewCoverDesignClick += BannerArea_NewCoverDesignClick;
                    banner.InitializeControl(bannerList.Data, interval);
                    this.BannerArea.ContentList.Children.Add(banner);
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 外部リンクの表示状態を設定する
        /// </summary>
        private void SetExternalLink()
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // Drawer column 0 gets Information, ProductInfo, FAQ and About, column 1 gets
                // UserPolicy and License, and the left pane gets three content areas. All calls
                // share one try block, so an exception in one skips every call after it.
                var externalLinkList = RemoteConfigAccessor.Instance.TopExternalLinkList;

                // ドロワーメニュー（左）
                SetMenuItem(externalLinkList, 0, YAContentType.Information);
                SetMenuItem(externalLinkList, 0, YAContentType.ProductInfo);
                SetMenuItem(externalLinkList, 0, YAContentType.FAQ);
                SetMenuItem(externalLinkList, 0, YAContentType.About);

                // ドロワーメニュー（右）
                SetMenuItem(externalLinkList, 1, YAContentType.UserPolicy);
                SetMenuItem(externalLinkList, 1, YAContentType.License);

                // 左枠
                SetContentArea(externalLinkList, YAContentType.Information);
                SetContentArea(externalLinkList, YAContentType.Recommend);
                SetContentArea(externalLinkList, YAContentType.Campaign);
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// ドロワーメニューの初期設定
        /// </summary>
        private void SetDrawerMenu()
        {
            try
            {
                YALog.AppLog.Instance.Start();

                // The version shown in the drawer comes from the retailer info data.
                var version = RetailerInfoDataAccessor.Instance.AppVer;
                DrawerMenu.ApplicationVersion = version;
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 外部リンクアイテムを配置する（ドロワーメニュー）
        /// </summary>
        /// <param name="externalLinkList">外部リンク設定</param>
        /// <param name="menuListNum">ドロワーメニューの列</param>
        /// <param name="type">コンテンツタイプ</param>
        private void SetMenuItem(TopExternalLinkList externalLinkList, int menuListNum, YAContentType type)
        {
            // 表示するone_itemを選ぶ
            var item = externalLinkList.Data.FirstOrDefault(data => data.ContentType.Equals($"{type}"));
            // The lifted comparison is false when no entry matches the type or its list is null,
            // so that type adds no menu item; an empty list is skipped too.
            if (0 < item?.ContentList?.Count)
            {
                // 最新のコンテンツを複数設定することを想定していないので
                // ここでは最新（ContentIdでソートして一番先）の一つのみ返す
                var listItem = item.ContentList.OrderByDescending(m => m.ContentId).First();

                // Only the entry with the highest ContentId is used. ContentId is a string, so the
                // ordering is by text: "9" comes before "10".
                var menu = new MenuItemControl(item.SubTitle, listItem.RedirectUrl, type, screenId);
                // The type name becomes the element name, and RegisterName makes the item findable
                // under it. A second registration of the same name in that scope would throw.
                menu.Name = $"{type}";
                // Every drawer item, whatever its type, hides the news badge when clicked.
                menu.Click += MenuItem_Click;

                // menuListNum selects the panel by name, so 0 and 1 map to MenuListArea_0 and
                // MenuListArea_1.
                var parent = (StackPanel)DrawerMenu.FindName($"MenuListArea_{menuListNum}");
                parent.RegisterName(menu.Name, menu);
                parent.Children.Add(menu);
            }
        }

        /// <summary>
        /// 外部リンクアイテムを配置する
        /// </summary>
        /// <param name="externalLinkList">外部リンク設定</param>
        /// <param name="type">コンテンツタイプ</param>
        private void SetContentArea(TopExternalLinkList externalLinkList, YAContentType type)
        {
            string typeString = type.ToString();
            var item = externalLinkList.Data.FirstOrDefault(data => data.ContentType.Equals(typeString));
            // Each type has an element named after it, for example InformationArea for
            // Information.
            var contentArea = (ContentAreaControl)LeftPane.FindName($"{type}Area");
            // Without a matching config entry, the area still gets the type name as its title and
            // an empty subtitle, but no items.
            contentArea.Title = item?.Title ?? typeString;
            contentArea.SubTitle = item?.SubTitle ?? string.Empty;
            if (0 < item?.ContentList?.Count)
            {
                // Example: with MaxItems 3 on the type's ContentAttribute and five entries, count
                // is 3, so only the three highest ContentIds are shown. A type without the
                // attribute shows one.
                int count = Math.Min(GetMaxItems(type), item.ContentList.Count);

                // 上から順番に表示する
                var list = item.ContentList.OrderByDescending(m => m.ContentId).ToList();

                // count個数を表示する
                for (int i = 0; i < count; i++)
                {
                    var ee = list[i];
                    // ItemId records the display position on the content object itself;
                    // CreateContentItem treats position 0, the newest item, specially.
                    ee.ItemId = i;

                    // CreateContentItem returns object, and the dynamic cast lets Children.Add
                    // bind to the actual control type at run time.
                    contentArea.ContentList.Children.Add((dynamic)CreateContentItem(ee, type));
                }
            }
        }

        /// <summary>
        /// お知らせの最新コンテンツチェック
        /// </summary>
        /// <returns></returns>
        private bool CheckLatestInformation()
        {
            bool result = false;
            try
            {
                var settings = UserSettingsAccessor.Instance.Settings;
                var item = settings.Badge;
                string saveLatest = item.LatestContentId;
                // A badge is raised when no id was stored yet or the stored id differs from the
                // newest one. Example: stored "A" and newest "B" means store "B", set Visible,
                // save and return true. Stored "B" and newest "B" means no change, and the badge
                // shows only if Visible is still set from before.
                if (string.IsNullOrEmpty(saveLatest) || !mLatestContentId.Equals(saveLatest))
                {
                    item.LatestContentId = mLatestContentId;
                    item.Visible = true;
                    UserSettingsAccessor.Instance.Save();
                    result = true;
                }
                // The badge is shown whenever Visible is true, not only when a new item was found
                // just now.
                if (item.Visible)
                {
                    ShowBadge();
                }
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// コンテンツ表示を生成する
        /// </summary>
        /// <param name="content"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private object CreateContentItem(ContentItem content, YAContentType type)
        {
            switch (type)
            {
                case YAContentType.Information:
                    // Items arrive newest first, so the first Information item built sets
                    // mLatestContentId and later ones leave it alone.
                    if (string.IsNullOrEmpty(mLatestContentId))
                    {
                        // 一番最初がないはずだけど念の為チェック
                        mLatestContentId = content.ContentId;
                    }
                    var item = new InfomationItemControl(content.StartDate, content.Caption, content.RedirectUrl, screenId);
                    // Only the top Information item gets the click handler that hides the badge.
                    if(content.ItemId == 0)
                    {
                        // もしコンテンツがなくなればハンバーガーメニューにつくバッジは消えるのでOKとする
                        YALog.AppLog.Instance.Trace($"コンテンツ領域：お知らせ");
                        item.Click += InfomationItem_Click;
                    }
                    return item;

                // Recommend and Campaign share one control built from an image URL; any other type
                // returns null.
                case YAContentType.Recommend:
                case YAContentType.Campaign:
                    return new ContentItemControl(content.ImageUrl, content.RedirectUrl, screenId, type);
            }
            return null;
        }

        /// <summary>
        /// Shows the badge on the hamburger button and in the drawer together.
        /// </summary>
        private void ShowBadge()
        {
            HamburgerButton.ShowBadge();
            DrawerMenu.ShowBadge();
        }
        /// <summary>
        /// Hides both badges; the Visible flag in the badge settings is not changed here.
        /// </summary>
        private void HideBadge()
        {
            HamburgerButton.HideBadge();
            DrawerMenu.HideBadge();
        }

        /// <summary>
        /// 現在の状態から見た目を変える
        /// </summary>
        private async void ChangeStateAsync()
        {
            // Declared async void, so callers cannot await it; every exception is logged here
            // instead of reaching them.
            try
            {
                YALog.AppLog.Instance.Start();

                // The wait wall stays up until the awaited update and area switches finish, and
                // the finally block hides it even after an error.
                WaitWallController.Instance.ShowWaitWall();

                // Dispatcher.Invoke with an async lambda returns that lambda's Task, which is
                // awaited. The work therefore runs on the UI thread even when the background
                // startup task calls this method.
                await Dispatcher.Invoke(async () =>
                {
                    // アルバム表示情報を問い合わせる
                    await BookshelfController.Instance.UpdateAsync();

                    // The login state is read after UpdateAsync, and each of the four areas gets
                    // the matching state.
                    if (LoginHelper.IsLogin)
                    {
                        YALog.AppLog.Instance.Trace($"<<<< ログイン済 >>>>");

                        // アルバム情報領域
                        MainArea.LoginState();
                        SubArea.LoginState();

                        // 左上領域
                        LoginArea.LoginState();

                        // ドロワーメニュー
                        DrawerMenu.LoginState();
                    }
                    else
                    {
                        YALog.AppLog.Instance.Trace($"<<<< 未ログイン >>>>");

                        // アルバム情報領域
                        MainArea.LogoutState();
                        SubArea.LogoutState();

                        // 左上領域
                        LoginArea.LogoutState();

                        // ドロワーメニュー
                        DrawerMenu.LogoutState();
                    }
                });
            }
            catch (Exception ex)
            {
                YALog.AppLog.Instance.Error(ex);
            }
            finally
            {
                WaitWallController.Instance.HideWaitWall();
                YALog.AppLog.Instance.End();
            }
        }

        /// <summary>
        /// 最大表示コンテンツ数を取得する
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private int GetMaxItems(Enum e)
        {
            // Looks up the enum member's field by name and reads its ContentAttribute through
            // reflection; without the attribute the limit defaults to 1.
            var attribute = (ContentAttribute)e
                .GetType()
                .GetField(e.ToString())
                .GetCustomAttributes(typeof(ContentAttribute), false)
                .SingleOrDefault();

            if (attribute != null) return attribute.MaxItems;

            return 1;
        }

        /// <summary>
        /// 初期化時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // 現在の状態から見た目を変える
            ChangeStateAsync();

            // 初回起動時の処理
            var settings = UserSettingsAccessor.Instance.Settings;
            // The walkthrough appears only while its Visible flag is set, and the flag is cleared
            // right after the dialog, so it is shown once.
            if (settings.WalkThrough.Visible)
            {
                YALog.AppLog.Instance.Info("<<<< 初回起動 >>>>");
                DialogController.Instance.ShowWalkThroughDialog();
                settings.WalkThrough.Visible = false;
            }
            // Every load resets the cover-select skip flag and saves the settings, which also
            // stores the cleared walkthrough flag.
            settings.CoverSelectPage.IsSkipped = false;
            UserSettingsAccessor.Instance.Save();

            // 起動時のタスク
            if (!LocalSaveDataChecked)
            {
                // The startup checks run off the UI thread: first the login check, then the
                // local-save check. LocalSaveDataChecked becomes true only after both.
                Task.Run(async () =>
                {
                    // ログインが失敗した場合の対処
                    if (!CheckLogin())
                    {
                        FailAutoLogin();
                    }

                    // 有効なローカル保存データがあったらダイアログを開いて通常復元を行う
                    await FirstCheckLocalSave();
                    LocalSaveDataChecked = true;
                });
            }
        }

        /// <summary>
        /// フォーカスを失ったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // 未使用
        }

        private void BannerArea_NewCoverDesignClick(object sender, RoutedEventArgs e)
        {
            // 表紙選択画面を開いて、成功したら、編集画面へ遷移する
            // ローカル復元は行わず、新規作成状態から進めてもらう
            //
            // トップ画面から編集画面への直接遷移（ローカル復元あり）は不整合が出やすいので行いません
            // （編集画面から編集画面への遷移は不整合が出にくいので使います）。
            // web版でも表紙選択の遷移は行います。
            if (DialogController.Instance.ShowCoverSelectDialog())
            {
                // Hands over to the page's next-button handler with a null sender and null
                // arguments, and only after the cover dialog reports success.
                BtnNext_Click(null, null);
            }
        }

        private void LoginArea_LoginClick(object sender, RoutedEventArgs e)
        {
            // Each tap is logged with the screen id and a button label first; the page refreshes
            // only after a successful login.
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑱", "ログイン");
            if (DialogController.Instance.ShowLoginDialog(true))
            {
                ChangeStateAsync();
            }
        }

        private void LoginArea_CartClick(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "⑥", "カート");
            PageController.Instance.ShowCartPage();
        }

        private void HamburgerButtonControl_MenuClick(object sender, RoutedEventArgs e)
        {
            FirebaseLogAccessor.Instance.SendButtonTapLog(screenId, "④", "ハンバーガーメニュー");

            // ドロワーメニューを表示
            DrawerMenu.SlideIn();
        }

        /// <summary>
        /// Logout comes first, so ChangeStateAsync sees the logged-out state. The local save data
        /// is then deleted and temporary save data is stored before the refresh.
        /// </summary>
        private void DrawerMenu_LogoutButtonClick(object sender, RoutedEventArgs e)
        {
            // ログアウト
            LoginHelper.DoLogout();
            // ローカル保存を「未ログイン状態」に戻す
            UserSettingsAccessor.Instance.Settings.DeleteLocalSaveData();
            UserSettingsAccessor.Instance.SaveTempSaveData();

            // 現在の状態から見た目を変える
            ChangeStateAsync();

            // DrawerMenu
            DrawerMenu.SlideOut();
        }

        private void DrawerMenu_SendInfoButtonClick(object sender, RoutedEventArgs e)
        {
            // ファイルを送信
            SendInfoHelper.PostSendDeviceInfoFile();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Trace("ドロワー：お知らせがクリックされました。バッジを削除します。");
            HideBadge();
        }
        /// <summary>
        /// Reached only from the newest Information item in the content area.
        /// </summary>
        private void InfomationItem_Click(object sender, RoutedEventArgs e)
        {
            YALog.AppLog.Instance.Trace("コンテンツ：お知らせがクリックされました。バッジを削除します。");
            HideBadge();
        }

        /// <summary>
        /// The dimming Wall is visible only while the drawer is open. Every other state hides it.
        /// </summary>
        private void DrawerMenu_StateChange(DrawerStateType stateType)
        {
            switch(stateType)
            {
                case DrawerStateType.Open:
                    Wall.Visibility = Visibility.Visible;
                    break;
                default:
                    Wall.Visibility = Visibility.Hidden;
                    break;
            }
        }
    }
}
