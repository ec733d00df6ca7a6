/*
 * Holds one cover design entry from the server, made up of its ID and checksum, plus a local image
 * path and icon that are not serialized. It also loads the cover image from that path on demand.
 * GetImage caches the loaded image in a private field and reuses it on later calls. LoadImage
 * reloads into the same field and reports whether loading succeeded.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using YAHomeWindows.Helper;

namespace YAHomeWindows.Model
{
    public class DesignIdItem
    {
        /// <summary>
        /// デザインID
        /// </summary>
        public string DesignId { get; set; } = string.Empty;

        /// <summary>
        /// チェックサム
        /// </summary>
        public string CheckSum { get; set; } = string.Empty;

        /// <summary>
        /// 画像ファイルパス
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; set; } = string.Empty;

        [JsonIgnore]
        /// <summary>
        /// アイコン情報
        /// </summary>
        public IconInfo IconInfo { get; set; } = new IconInfo();
        /// <summary>
        /// 画像を取得
        /// </summary>
        [JsonIgnore]
        private Image mCoverImage;
        public Image GetImage()
        {
            try
            {
                // Loading happens only while nothing is cached, so later calls return the same
                // Image without reading the file again. A failed load stays null and is retried on
                // the next call.
                if (mCoverImage == null)
                {
                    //表紙画像読み込み
                    if (!ImageHelper.LoadImage(ref mCoverImage, FilePath))
                    {
                        mCoverImage = null;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is logged and turned into a null result rather than passed to the
                // caller.
                YALog.AppLog.Instance.Error(e);
                mCoverImage = null;
            }
            return mCoverImage;
        }

        public bool LoadImage()
        {
            try
            {
                // Unlike GetImage, this loads even when an image is already cached, and it does
                // not reset the field to null when loading fails.
                return ImageHelper.LoadImage(ref mCoverImage, FilePath);
            }
            catch (Exception e)
            {
                YALog.AppLog.Instance.Error(e);
                return false;
            }
        }
    }
}
