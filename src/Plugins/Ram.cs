using System;
using System.Management;

namespace TallaVik.Plugins
{
    public class Ram
    {
        public int GetRam()
        {
            // Whole GiB rounded down, e.g. 16254 MiB gives 15.
            return (int)Math.Floor(GetTotalMemoryInMiB()/1024.0);
        }

        private static int GetTotalMemoryInMiB()
        {
            ManagementObjectSearcher computerSystemSearcher = 
            new ManagementObjectSearcher(new SelectQuery("Win32_ComputerSystem"));

            ManagementObjectCollection memoryObjectCollection = computerSystemSearcher.Get();

            // Reads only the first result.
            foreach (ManagementObject item in memoryObjectCollection)
                return (int)((Convert.ToInt64(item.Properties["TotalPhysicalMemory"].Value)/ 1024) / 1024);

            // No result returns -1, which GetRam turns into -1 as well.
            return  -1;

        }
    }
}
