using System;
using System.IO;
using System.Net;

namespace TallaVik.Plugins
{
    public class PUIP
    {
        public string Public_IP()
        {

            string address = "";
            try
            {
                // The text fetched from the service, trimmed, is used as a host name (UriBuilder
                // brackets an IPv6 address), and the URI parser returns only its host part.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new UriBuilder("http", new WebClient().DownloadString("http://icanhazip.com/").Trim()).Uri);
                address = request.Address.DnsSafeHost;
            }
            catch (Exception e)
            {
                // "-" marks any failure, so callers can tell failure from success.
                address = "-";
            }
            return address;
        }
    }
}
