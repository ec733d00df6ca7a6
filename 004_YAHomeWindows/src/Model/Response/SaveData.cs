/*
 * A saved book record whose creation date drives its caption, with the thumbnail read from the
 * CoverThumbnailUrl key.
 */
using Newtonsoft.Json;
using System;

namespace YAHomeWindows.Model.Response
{
    public class SaveData : BookDataBase
    {
        public string CreateDate { get; set; }

        [JsonProperty("CoverThumbnailUrl")]
        public string ThumbnailUrl { get; set; }

        public override DateTime? DispDate
        {
            get
            {
                return GetCreateDate();
            }
        }

        public DateTime GetCreateDate()
        {
            // DateTime.Parse throws on a null or unparsable CreateDate. DispDate calls this
            // method, so GetFirstCaption throws too.
            return DateTime.Parse(CreateDate);
        }

        public override string ToString()
        {
            return "AlbumId[" + AlbumId + "] " +
                "SaveId[" + SaveId + "] " +
                "CreateDate[" + CreateDate + "] " +
                "ThumbnailUrl[" + ThumbnailUrl + "] " +
                "Title[" + Title + "] " +
                "ExpireDate[" + ExpireDate + "]";
        }
    }
}
