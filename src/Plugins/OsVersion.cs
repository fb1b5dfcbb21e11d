using System;
using Microsoft.Win32;//for reading registry

namespace TallaVik.Plugins
{
    public class OsVersion
    {
        public string GetOsInfo()
        {
            string os_data = string.Empty;
            try
            {

                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");

                // Only logs, so the next line throws on a null key and the catch returns an empty
                // string.
                if (rk == null)
                {
                    Console.WriteLine(@"SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion
                            not found");
                }
                object ProductName = rk.GetValue("ProductName");
                object DisplayVersion = rk.GetValue("DisplayVersion");

                if (ProductName != null)
                {
                    if (ProductName != null)
                    {
                        // Format is "ProductName> DisplayVersion", e.g. "X> Y"; a missing
                        // DisplayVersion leaves "X> ".
                        os_data = ProductName.ToString() + "> " + DisplayVersion;
                    }
                    else
                    {
                        Console.WriteLine("ProductName not found");
                    }
                }
                else
                {
                    Console.WriteLine("proper installation");
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error->" + ex.Message);
            }
            // Empty whenever the name could not be read.
            return os_data;
        }
    }
}
