/*
 * One blog card on the top page: header text, title, image URL and redirect URL, all defaulting to
 * empty.
 */
namespace YAHomeWindows.RemoteConfig
{
    public class TopBlogListData
    {
        // 　ヘッダー表示テキスト
        public string Header { get; set; } = string.Empty;

        // タイトルテキスト
        public string Title { get; set; } = string.Empty;

        // 画像URL
        public string ImageUrl { get; set; } = string.Empty;

        // リダイレクトURL
        public string RedirectUrl { get; set; } = string.Empty;
    }
}
