using System.Collections.Generic;

namespace YAHomeWindows.Model
{
    /// <summary>
    /// Links a theme id to its list of service items. The list is null until it is assigned.
    /// </summary>
    public class ThemeServiceInfo
    {
        public string ThemeId { get; set; }

        public List<ServiceItem> ServiceInfo { get; set; }
    }
}
