using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// An integer Min and Max pair stored as XML attributes. Nothing enforces Min being no greater
    /// than Max.
    /// </summary>
    public class Range
    {
        [XmlAttribute("Min")]
        public int Min { get; set; }

        [XmlAttribute("Max")]
        public int Max { get; set; }
    }
}
