/*
 * Reads machine details from WMI for display or reporting: the OS name, manufacturer, model and
 * processor. Each method takes the first returned instance only. The OS name falls back to
 * Environment.OSVersion, and manufacturer and model fall back to "Unknown". The CPU name stays
 * empty when no processor is reported. None of these methods catch exceptions, so a failing WMI
 * query reaches the caller.
 */
using System;
using System.Linq;
using System.Management;

namespace YAHomeWindows.Utility
{
    public class MachineInfoUtil
    {
        public static string GetWindowsFriendlyName()
        {
            var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            // If no instance or no Caption comes back, the OSVersion string is used instead of a
            // product name.
            return searcher.Get().OfType<ManagementObject>().Select(caption => caption.GetPropertyValue("Caption")).FirstOrDefault()?.ToString() ?? Environment.OSVersion.ToString();
        }

        public static string GetManufacturer()
        {
            var searcher = new ManagementObjectSearcher("SELECT Manufacturer FROM Win32_ComputerSystem");
            // "Unknown" is returned when there is no instance or the Manufacturer value is null.
            return searcher.Get().OfType<ManagementObject>().Select(caption => caption.GetPropertyValue("Manufacturer")).FirstOrDefault()?.ToString() ?? "Unknown";
        }

        public static string GetModel()
        {
            var searcher = new ManagementObjectSearcher("SELECT Model FROM Win32_ComputerSystem");
            return searcher.Get().OfType<ManagementObject>().Select(caption => caption.GetPropertyValue("Model")).FirstOrDefault()?.ToString() ?? "Unknown";
        }

        public static string GetCPUName()
        {
            // Stays empty if no processor instance is returned; with several processors only the
            // first is read.
            string cpuname = string.Empty;
            using (ManagementClass mc = new ManagementClass("Win32_Processor"))
            {
                foreach (ManagementObject processor in mc.GetInstances())
                {
                    // プロセッサ名を表示
                    string name = processor["Name"].ToString();
                    string caption = processor["Caption"].ToString();
                    // The result is Name and Caption joined by a single space.
                    cpuname = name + " " + caption;
                    // 利用終了したら必ずDisposeを呼ぶ（解放処理は必須）
                    processor.Dispose();
                    break;
                }
            }

            return cpuname;
        }

    }
}
