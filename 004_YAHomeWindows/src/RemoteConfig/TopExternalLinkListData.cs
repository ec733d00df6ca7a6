/*
 * One external link group with a content type, a title, a subtitle and its content items.
 * ContentList has no initializer, so it is null unless the JSON supplies it.
 */
using System.Collections.Generic;

namespace YAHomeWindows.RemoteConfig
{
    public class TopExternalLinkListData
    {
        public string ContentType { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public string SubTitle { get; set; } = string.Empty;

        public List<ContentItem> ContentList { get; set; }
    }
}
