using System.Collections.Generic;

namespace YAHomeWindows.Model
{
    public class PhotoIdInfo
    {
        public List<PhotoIdItem> PhotoIdList { get; set; }
        /// <summary>
        /// Always true; the list is not inspected.
        /// </summary>
        public bool IsValid => true;
    }
}
