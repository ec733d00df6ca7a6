/*
 * Window size settings read through XmlSerializer. Each WindowSize stores Medium and Large limits
 * as attributes. TopDispNum is XmlIgnore, so it keeps Medium 5 and Large 10 unless code assigns
 * it.
 */
using System.Xml.Serialization;

namespace YAHomeWindows.Model
{
    public class WindowSettings
    {
        /// <summary>
        /// 画面横幅（ピクセル）
        /// </summary>
        public WindowSize WindowWidth { get; set; }

        /// <summary>
        /// 画面高さ（ピクセル）
        /// </summary>
        public WindowSize WindowHeight { get; set; }

        /// <summary>
        /// デザイン画面のトップページに表示するデザイン数
        /// </summary>
        [XmlIgnore]
        public WindowSize TopDispNum { get; set; } = new WindowSize() { Medium = 5, Large = 10 };
    }

    public class WindowSize
    {
        /// <summary>
        /// 中画面はこの大きさ以下
        /// </summary>
        [XmlAttribute("Medium")]
        public int Medium { get; set; }

        /// <summary>
        /// 大画面はこの大きさ以上
        /// </summary>
        [XmlAttribute("Large")]
        public int Large { get; set; }
    }
}
