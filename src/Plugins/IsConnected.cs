using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

namespace TallaVik.Plugins
{
    public class IsConnected
    {
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int Description, int ReserveValue);

        /// <summary>
        /// Maps the connection state API to one of two fixed strings.
        /// </summary>
        public string action()
        {
            // Starts at 0; overwritten by the API's out parameter.
            int description = 0;

            if (InternetGetConnectedState(out description, 0))
            {
                return ("Connected");

            }
            else
            {
                return ("No connection");

            }
        }
    }
}
