/*
 * One device photo's check result, with both flags defaulting to true.
 */
namespace YAHomeWindows.Model.Response
{
    public class CheckResultItem
    {
        public string DevicePhotoId { get; set; } = string.Empty;

        public bool Requirement { get; set; } = true;

        public bool RequirementTh { get; set; } = true;
    }
}
