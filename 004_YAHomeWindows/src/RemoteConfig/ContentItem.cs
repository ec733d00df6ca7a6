/*
 * One content entry of an external link list. The strings default to empty and ItemId to 0.
 * StartDate stays a raw string and is not parsed here.
 */
namespace YAHomeWindows.RemoteConfig
{
    public class ContentItem
    {
        public int ItemId { get; set; }

        public string ContentId { get; set; } = string.Empty;

        public string StartDate { get; set; } = string.Empty;

        public string Caption { get; set; } = string.Empty;

        public string ImageUrl { get; set; } = string.Empty;

        public string RedirectUrl { get; set; } = string.Empty;
    }
}
