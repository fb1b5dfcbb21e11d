using System;
using System.Collections.Generic;
using System.IO;

namespace TallaVik.Plugins
{
    public class Partition
    {
        public List<List<string>> GetPartition()
        {
            List<List<string>> finDisk = new List<List<string>>();
            // Drive letter of the module's path, upper-cased; the loop skips that drive.
            string programDrive =
                        GetType().Module.FullyQualifiedName.Substring(0, 1).ToUpper();
            string[] disks = Directory.GetLogicalDrives();
            foreach (string disk in disks)
            {
                if (!disk.StartsWith(programDrive))
                {
                    // An unreadable drive, such as an empty removable one, adds a "-" entry so the
                    // list still lists it.
                    try
                    {
                        long totalSizeDrive = 0;
                        long totalFreeSpaceDrive = 0;
                        DriveInfo d = new DriveInfo(disk);
                        // Whole GiB with integer division, e.g. 1.9 GiB reports 1.
                        totalFreeSpaceDrive = (d.TotalFreeSpace / (1024 * 1024 * 1024));
                        totalSizeDrive = (d.TotalSize) / (1024 * 1024 * 1024);
                        // Each entry is drive root, total GiB and free GiB, in that order.
                        finDisk.Add(new List<string> { disk, totalSizeDrive.ToString(), totalFreeSpaceDrive.ToString() });

                    }

                    catch(Exception e)
                    {
                        finDisk.Add(new List<string> { "-" });
                    }

                }

            }
            return finDisk;
        }
    }
}
