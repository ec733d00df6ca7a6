/*
 * Holds one photo's maker, model and orientation as an entry in the Images list of
 * PhotoInfoLogData.
 */
namespace YAHomeWindows.Model.LogData
{
    /// <summary> 写真情報ログデータ </summary>
    public class PhotoLogData
    {
        public string Maker { get; set; }
        public string Model { get; set; }
        public int Orientation { get; set; }
    }
}
