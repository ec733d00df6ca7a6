/*
 * Holds a combined photo ID and splits out the part that identifies the device photo.
 */
namespace YAHomeWindows.Model
{
    public class PhotoIdItem
    {
        public string PhotoId { get; set; }

        /// <summary>
        /// Authで返ってくるPhotoId(ApplicationId_DevicePhotoId)を分割し、端末からのデバイス写真IDを返す
        /// </summary>
        /// <returns></returns>
        public string GetDevicePhotoId()
        {
            // Returns the second underscore-separated segment, so "A1_P9" gives "P9". The ID must
            // contain an underscore, otherwise the index throws.
            string[] strArray = PhotoId.Split('_');

            return strArray[1];
        }

        /// <summary>
        /// ログ出力用
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"PhotoId: {PhotoId}";
        }
    }
}
