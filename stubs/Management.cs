// Stand-in for the members of System.Management that Ram calls, compiled into the program in place
// of the framework's assembly when not on Windows. Win32_ComputerSystem answers TotalPhysicalMemory
// from /proc/meminfo.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class SelectQuery
    {
        public SelectQuery(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }

    public class ManagementObjectSearcher
    {
        private readonly SelectQuery query;

        public ManagementObjectSearcher(SelectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection found = new ManagementObjectCollection();
            if (query.ClassName == "Win32_ComputerSystem")
            {
                // "MemTotal:       16444192 kB"
                string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
                long kiB = long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
                ManagementObject computer = new ManagementObject();
                // Value is a boxed long here, whereas WMI gives TotalPhysicalMemory as a boxed
                // ulong (uint64).
                computer.Properties["TotalPhysicalMemory"] = new PropertyData { Value = kiB * 1024 };
                found.Add(computer);
            }
            return found;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties { get; } = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
