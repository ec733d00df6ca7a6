/*
 * Describes the software rendering settings received with the initial information. They are a list
 * of CPUs, each given as a company string with its generation strings.
 */
namespace YAHomeWindows.Model.WindowsSettings
{
    public class CPUInfomation
    {
        public string Company { get; set; }
        public System.Collections.Generic.List<string> Generation { get; set; }
    }

    public class RenderingSetting
    {
        public System.Collections.Generic.List<CPUInfomation> CPU { get; set; }
    }

    public class Settings
    {
        public RenderingSetting SoftwareRendering { get; set; }
    }
}
