/*
 * Turns one banner entry from remote config into a display item. The constructor copies the URLs,
 * loads a bitmap through BitmapImageUtil, and sets the banner type from the cover list.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using YAHomeWindows.Common;
using YAHomeWindows.RemoteConfig;
using YAHomeWindows.Utility;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// The parameterless constructor leaves the image and URLs null and Type at the enum's default
    /// value.
    /// </summary>
    public class BannerItem
    {
        private List<BannerIconCoverListData> mCoverList;

        /// <summary>
        /// Constructor
        /// </summary>
        public BannerItem() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">Data of Banner</param>
        public BannerItem(TopBannerListData data)
        {
            // Cover リストから、カバーリストを取得する
            mCoverList = data.CoverList;

            // カバーリストが 0 でない場合は、A写のカバー選択へ遷移する
            Type = (mCoverList != null && 0 < mCoverList.Count) ? BannerType.NewCoverDesign : BannerType.Normal;

            // The bitmap is created from the same URL that is stored in ImageUrl below.
            Image = BitmapImageUtil.Create(data.ImageUrl, 0);
            RedirectUrl = data.RedirectUrl;
            ImageUrl = data.ImageUrl;
        }

        public BitmapImage Image { get; private set; }
        public string ImageUrl { get; private set; }
        public BannerType Type { get; private set; }
        public string RedirectUrl { get; private set; }
        /// <summary>
        /// Lists only the type and the redirect URL, for example "Type:Normal RedirectUrl:...".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Type:{0} RedirectUrl:{1}", this.Type, this.RedirectUrl);
        }
    }
}
