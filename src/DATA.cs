using TallaVik.Plugins;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace TallaVik
{
    /// <summary>
    /// Report record for one machine; the integer fields keep placeholder values until a collector
    /// fills them.
    /// </summary>
    public class DATA
    {
        public string Badge { get; set; }
        public int Client { get; set; }
        public string Hostname { get; set; }
        public string Osversion { get; set; }
        public int Ram { get; set; }
        public List<List<string>> Partition { get; set; }
        public int Cpu { get; set; }
        public int Maj { get; set; }
        public string prip { get; set; }
        public string puip { get; set; }
        public int NetworkStatus { get; set; }

        /// <summary>
        /// Blanks both address fields, so a report sent without collection carries empty strings,
        /// not null.
        /// </summary>
        public void flush()
        {
            prip = "";
            puip = "";
        }
        /// <summary>
        /// Declared here as well as in IsConnected; SystemUpdate calls this copy.
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int Description, int ReserveValue);
    }
}
