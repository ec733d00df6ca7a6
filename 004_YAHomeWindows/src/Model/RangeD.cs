using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// The double-valued form of Range, with Min and Max stored as XML attributes and no ordering
    /// check.
    /// </summary>
    public class RangeD
    {
        [XmlAttribute("Min")]
        public double Min { get; set; }

        [XmlAttribute("Max")]
        public double Max { get; set; }
    }
}
