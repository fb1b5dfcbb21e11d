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
                // The text fetched from the service is used as a host name, and the URI parser
                // returns only its host part.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + new WebClient().DownloadString("http://icanhazip.com/").Replace("/r\n", ""));
                address = request.Address.Host;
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
