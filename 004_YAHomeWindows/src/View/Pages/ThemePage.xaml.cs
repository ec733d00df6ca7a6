/*
 * Theme selection page. It builds one clickable item per theme from the initial info, each showing
 * localized texts and a thumbnail, and writes the clicked theme's ID into the album being edited.
 * Each item's Click is wired to BtnNext_Click, and AfterFunction stores and saves the theme only
 * when the sender is a ThemeItemControl, returning false otherwise.
 */
using System;
using YAHomeWindows.Accessor;
using YAHomeWindows.Common;
using YAHomeWindows.Controller;
using YAHomeWindows.Utility;
using YAHomeWindows.View.Shared;
using YALog;

namespace YAHomeWindows.View.Pages
{
    /// <summary>
    /// テーマ選択画面
    /// </summary>
    public partial class ThemePage : PageBase
    {
        /// <summary>
        /// 戻る時に遷移するページタイプ
        /// </summary>
        public override PageType BackPageType => PageType.Top;

        /// <summary>
        /// 現在のページタイプ
        /// </summary>
        public override PageType CurrentPageType => PageType.Theme;

        /// <summary>
        /// 次へ進む時に遷移するページタイプ
        /// </summary>
        public override PageType NextPageType => PageType.Product;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThemePage()
        {
            InitializeComponent();
            // The constructor calls InitializePage once, so the theme items are built once for
            // each page instance.
            InitializePage();
            // クリック系のログ
            screenId = Log_ScreenId.Theme;
        }

        /// <summary>
        /// 初期化情報のテーマ一覧を並べる
        /// </summary>
        public override void InitializePage()
        {
            try
            {
                // If any step fails, such as a missing theme list, the error is logged and the
                // items already added stay on the page.
                foreach (var theme in InitialInfoDataAccessor.Instance.InitialInfo.ThemeList)
                {
                    // 名称と説明は多言語化リソースのキーで届く
                    var item = new ThemeItemControl
                    {
                        ThemeId = theme.Id,
                        ThemeName = GetText(theme.NameKey),
                        Caption1 = GetText(theme.DescriptionTitleKey),
                        Caption2 = GetText(theme.DescriptionContentsKey),
                        ThemeImage = BitmapImageUtil.Create(theme.ThumbnailUrl),
                    };
                    // The item itself is the click sender, which AfterFunction later identifies.
                    item.Click += BtnNext_Click;
                    ThemeList.ThemeView.Children.Add(item);
                }
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
            }
        }

        /// <summary>
        /// 選んだテーマを作成中アルバムに書き込む
        /// </summary>
        /// <param name="sender">クリックされたテーマ</param>
        /// <returns>true: 次画面へ遷移可能</returns>
        public override bool AfterFunction(object sender)
        {
            // Any other sender returns false without changing the album.
            if (sender is ThemeItemControl item)
            {
                TempAlbumInfoAccessor.Instance.CurrentEditAlbum.ThemeId = item.ThemeId;
                // The choice is saved right away so it is kept if the app stops before the next
                // page.
                TempAlbumInfoAccessor.Instance.Save();
                return true;
            }
            return false;
        }

        /// <summary>
        /// キーに当たるリソース文字列（無ければキーそのもの）
        /// </summary>
        private static string GetText(string key)
        {
            // A null or empty key gives empty text, and a key with no resource shows the key
            // itself, for example as the theme name.
            return string.IsNullOrEmpty(key) ? string.Empty : Properties.Resources.ResourceManager.GetString(key) ?? key;
        }
    }
}
