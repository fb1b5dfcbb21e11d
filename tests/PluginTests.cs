/*
 * Tests each plugin by arranging the state it reads and checking what it reports. The update count
 * comes from registry keys the tests create and always delete in finally. Public IP goes through a
 * local fake proxy set as the default web proxy. The updater runs a fake powershell.exe put first
 * on PATH. RAM, CPU, private IP, connectivity and partitions are checked against the machine the
 * tests run on. The two update keys are internal because ReportTests seeds and removes the same
 * values.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using TallaVik.Plugins;
using Xunit;

namespace TallaVik.Tests
{
    public class PluginTests
    {
        internal const string VolatileKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\WindowsUpdate\\UpdateExeVolatile";
        internal const string UsoKey = "SYSTEM\\CurrentControlSet\\Services\\UsoSvc\\Parameters";
        private const string OsKey = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";

        /// <summary>
        /// Status "1" passes the pending count through, including 0; status "2" gives -1 even with
        /// a count set; a missing count gives -1 even under status "1".
        /// </summary>
        [Theory]
        [InlineData("3", "1", 3)]
        [InlineData("0", "1", 0)]
        [InlineData("0", "2", -1)]
        [InlineData(null, "1", -1)]
        public void ThereIsMajFollowsPendingCountAndStatus(string pending, string status, int expected)
        {
            try
            {
                Registry.LocalMachine.CreateSubKey(VolatileKey).SetValue("IsConciergeActiveHoursAware", status);
                RegistryKey uso = Registry.LocalMachine.CreateSubKey(UsoKey);
                // A null case leaves the value absent, so MaJ's missing-value path runs.
                if (pending != null)
                {
                    uso.SetValue("uPENDEDUpdatesCount", pending);
                }

                Assert.Equal(expected, new MaJ().ThereIsMaj());
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw on an absent key, so cleanup still
                // works if setup failed partway.
                Registry.LocalMachine.DeleteSubKeyTree(VolatileKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(UsoKey, false);
            }
        }

        [Fact]
        public void GetOsInfoJoinsProductNameAndDisplayVersion()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.CreateSubKey(OsKey);
                key.SetValue("ProductName", "Windows 10 Pro");
                key.SetValue("DisplayVersion", "22H2");

                // ProductName and DisplayVersion are joined by "> " with no other text.
                Assert.Equal("Windows 10 Pro> 22H2", new OsVersion().GetOsInfo());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(OsKey, false);
            }
        }

        [Fact]
        public void GetCpuSeesABusyCore()
        {
            bool busy = true;
            // The spinning thread keeps one core busy so the reading cannot be zero; Volatile.Read
            // makes each pass see the later write, so the loop can end.
            Thread spinner = new Thread(() => { while (Volatile.Read(ref busy)) { } });
            spinner.Start();
            try
            {
                Assert.True(new Cpu().GetCPU() > 0);
            }
            finally
            {
                // Ending and joining the spinner keeps it from outliving the test and loading
                // later ones.
                Volatile.Write(ref busy, false);
                spinner.Join();
            }
        }

        [Fact]
        public void GetRamGivesMemTotalInWholeGiB()
        {
            // Reads MemTotal from /proc/meminfo in kB, the same source the Management stub uses.
            string line = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            long kiB = long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);

            // Integer division truncates twice: 16444192 kB / 1024 = 16058, / 1024 = 15 GiB.
            Assert.Equal(kiB / 1024 / 1024, new Ram().GetRam());
        }

        [Fact]
        public void PublicIpIsWhatTheServiceSeesOrADash()
        {
            // DefaultWebProxy is process-wide, so it is saved and restored in finally.
            IWebProxy saved = WebRequest.DefaultWebProxy;
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            int port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            try
            {
                // Sends requests that use the default proxy to this listener, which answers in
                // place of the real service.
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                // Addresses from the documentation ranges, one IPv4 and one IPv6.
                string[] seen = { "203.0.113.7", "2001:db8::7" };
                Task serving = Task.Run(() =>
                {
                    // One connection per address, served in the same order the assertions below
                    // make requests.
                    foreach (string address in seen)
                    {
                        using (TcpClient client = proxy.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            StreamReader reader = new StreamReader(stream);
                            // Skips the request line and headers up to the blank line that ends
                            // them.
                            while (reader.ReadLine() != "") { }
                            // The body carries a trailing newline counted in Content-Length, so
                            // Public_IP must drop it to match.
                            byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: "
                                + (address.Length + 1) + "\r\nConnection: close\r\n\r\n" + address + "\n");
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                });

                foreach (string address in seen)
                {
                    Assert.Equal(address, new PUIP().Public_IP());
                }
                serving.Wait(10000);

                // With the listener stopped, nothing answers on the proxy port, so the request
                // fails and Public_IP must give "-".
                proxy.Stop();
                Assert.Equal("-", new PUIP().Public_IP());
            }
            finally
            {
                // Stops the listener here too in case an assertion failed before it was stopped
                // above.
                proxy.Stop();
                WebRequest.DefaultWebProxy = saved;
            }
        }

        [Fact]
        public void WindowsUpdaterReadsPowerShellsLongOutputToTheEnd()
        {
            string folder = Path.Combine(Path.GetTempPath(), "loud-powershell");
            string script = Path.Combine(folder, "powershell.exe");
            string path = Environment.GetEnvironmentVariable("PATH");
            Directory.CreateDirectory(folder);
            // The script writes 200000 bytes to stdout and then 200000 to stderr. That is more
            // than a pipe buffer holds, so Update must drain both streams while the process runs.
            File.WriteAllText(script, "#!/bin/sh\nhead -c 200000 /dev/zero\nhead -c 200000 /dev/zero >&2\n");
            // The script must be executable for the PATH lookup to run it.
            Process.Start("chmod", "+x " + script).WaitForExit();
            try
            {
                Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);

                // Runs Update on a task so a hang fails after 30 s instead of blocking the test
                // run.
                Assert.True(Task.Run(() => new WindowsUpdater().Update()).Wait(30000), "Update hangs");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PrivateIpIsAnIPv4AddressOfThisHost()
        {
            string address = new PRIP().Private_IP();

            // Private_IP must match one of the IPv4 addresses DNS gives for this host's name.
            Assert.Contains(Dns.GetHostAddresses(Dns.GetHostName()),
                ip => ip.AddressFamily == AddressFamily.InterNetwork && ip.ToString() == address);
        }

        [Fact]
        public void IsConnectedSaysConnectedHere()
        {
            Assert.Equal("Connected", new IsConnected().action());
        }

        [Fact]
        public void GetPartitionLeavesOutTheProgramsOwnDrive()
        {
            // Takes the first letter of the path of the module holding Partition, as its drive.
            string own = typeof(Partition).Module.FullyQualifiedName.Substring(0, 1).ToUpper();

            // Each entry's first field holds the partition name, and none may begin with that
            // drive letter.
            Assert.DoesNotContain(new Partition().GetPartition(), entry => entry[0].StartsWith(own));
        }
    }
}
