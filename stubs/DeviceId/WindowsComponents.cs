// Stand-in for DeviceId's Windows-only companion packages: the processor id and the motherboard
// serial number, read through WMI; empty where WMI cannot be read.
using System;
using System.Linq;
using System.Management;
using DeviceId.Components;

namespace DeviceId
{
    public static class WindowsDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder AddProcessorId(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("ProcessorId", new DeviceIdComponent(() => Wmi("Win32_Processor", "ProcessorId")));
        }

        public static DeviceIdBuilder AddMotherboardSerialNumber(this DeviceIdBuilder builder)
        {
            return builder.AddComponent("MotherboardSerialNumber", new DeviceIdComponent(() => Wmi("Win32_BaseBoard", "SerialNumber")));
        }

        static string Wmi(string wmiClass, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    return searcher.Get().Cast<ManagementBaseObject>().Select(o => o[property]?.ToString()).FirstOrDefault() ?? "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
