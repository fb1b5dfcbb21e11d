using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;

namespace TallaVik.Plugins
{
    public class PRIP
    {
        /// <summary>
        /// return the private local ip 
        /// - not applying the netmask
        /// </summary>
        public string Private_IP()
        {
            // Resolves this host's own name, not a remote one.
            IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());

            if (hostEntry.AddressList.Length > 0)
            {
                foreach (IPAddress ip in hostEntry.AddressList)
                {
                    // Returns the first IPv4 address in resolver order; IPv6 is skipped, and none
                    // gives "".
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
            }
            return "";

        }
    }
}
