/*
 * XML-serializable setting holding one Order string, empty rather than null by default.
 */
using System.Xml.Serialization;

namespace YAHomeWindows.Accessor
{
    public class UrlSettings
    {
        [XmlElement("Order")]
        public string Order { get; set; } = string.Empty;
    }
}
