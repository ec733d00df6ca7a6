/*
 * Holds one device photo ID and prints it as "DevicePhotoId: value" for logs.
 */
namespace YAHomeWindows.Model.Response
{
    public class DevicePhotoIdItem
    {
        /// <summary>
        /// 写真ID(コントローラから取得した自動抽出写真ID)
        /// </summary>
        public string DevicePhotoId { get; set; }

        public override string ToString()
        {
            return $"DevicePhotoId: {DevicePhotoId}";
        }
    }
}
