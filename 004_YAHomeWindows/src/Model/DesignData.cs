/*
 * Pairs a key with a checksum as XML attributes. CheckSum is written under the attribute name
 * Value, and Key under Key.
 */
using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    public class DesignData
    {
        [XmlAttribute("Value")]
        public string CheckSum { get; set; }
        [XmlAttribute("Key")]
        public string Key { get; set; }


        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public DesignData()
        {
        }

        public DesignData(string key, string checkSum)
        {
            Key = key;
            CheckSum = checkSum;
        }
    }
}
