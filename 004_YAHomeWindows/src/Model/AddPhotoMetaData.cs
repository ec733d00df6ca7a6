/*
 * Holds one photo's metadata: an id, its pixel width and height, whether EXIF data is present, a
 * nullable CustomRendered value and an EXIF date string.
 */
namespace YAHomeWindows.Model
{
    public class AddPhotoMetaData
    {
        public string PhotoId { get; set; }
        // 幅 Width
        public int Width { get; set; }
        // 高さ Height
        public int Height { get; set; }
        public bool HasExif { get; set; }
        public int? CustomRendered { get; set; }
        public string ExifDateTime { get; set; }
    }
}
