/*
 * Pairs a local save string with its album data. LocalSaveData defaults to empty and AlbumData to
 * null.
 */
namespace YAHomeWindows.Model
{
    public class TempData
    {
        public string LocalSaveData { get; set; } = string.Empty;
        public TempData() { }
        public AlbumInfo AlbumData { get; set; }
    }
}
