/*
 * Describes an icon by URL, local file path and type. It loads the picture from FilePath through
 * ImageHelper into a private cached field.
 */
using System;
using System.Drawing;
using YAHomeWindows.Common;
using YAHomeWindows.Helper;
using YALog;
using static YAHomeWindows.Helper.ImageHelper;

namespace YAHomeWindows.Model
{
    public class IconInfo
    {
        private Image image = null;

        public string Url { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public IconType Type { get; set; }

        /// <summary>
        /// Loads only when nothing is cached yet. A failed load or an exception is logged and
        /// leaves the cache null, so the next call tries again.
        /// </summary>
        public Image GetImage()
        {
            try
            {
                if (null == image && !ImageHelper.LoadImage(ref this.image, this.FilePath))
                {
                    this.image = null;
                }
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
                this.image = null;
            }
            return image;
        }

        /// <summary>
        /// Reloads from FilePath even when an image is already cached and reports whether that
        /// worked. Exceptions are logged and turn into false.
        /// </summary>
        public bool LoadImage()
        {
            try
            {
                return ImageHelper.LoadImage(ref this.image, this.FilePath);
            }
            catch (Exception e)
            {
                AppLog.Instance.Error(e);
                return false;
            }
        }
    }
}
