using TallaVik;
using TallaVik.Plugins;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Timers;

namespace TallaVik
{
    public class SystemUpdate : IDisposable
    {
        public void Update()
        {
            // Placeholders mark "not collected": 0 for Ram and Cpu, "-" for text, -1 for Maj,
            // which MaJ also uses for "unknown".
            DATA data = new DATA()
            {
                // Data for xDorlatro src_client
                Badge = "AZ",
                Client = 540169,
                Hostname = Environment.MachineName,
                NetworkStatus = 0,

                // Data for xDorlatro src_datamachine
                Ram = 0,
                Partition = new List<List<string>> { new List<string> { "-" } },
                Cpu = 0,
                Osversion = "-",
                Maj = -1
            };
            // Data for xDorlatro src_ip
            data.flush();

            // if is no connected at internet -> data.NetworkStatus = 1 and data.prip/puip = ""
            // else is connected at internet -> data.NetworkStatus = 0
            // The API returns true when connected, so false means offline and is reported as
            // NetworkStatus 1.
            if(!DATA.InternetGetConnectedState(out int description, 0))
            {
                data.NetworkStatus = 1;
            }
            else
            {
                // Only the online branch sends anything; offline runs send no report.
                data.NetworkStatus = 0;

                data.Ram = new Ram().GetRam();
                data.Partition = new Partition().GetPartition();
                data.Cpu = new Cpu().GetCPU();
                data.Osversion = new OsVersion().GetOsInfo();
                data.Maj = new MaJ().ThereIsMaj();
                data.prip = new PRIP().Private_IP();
                data.puip = new PUIP().Public_IP();

                // FILL DATA
                GetData getData = new GetData()
                {
                    API_KEY = "YOUR_API_KEY",
                    Badge = data.Badge,
                    Client = data.Client.ToString(),
                    Hostname = data.Hostname,
                    NetworkStatus = data.NetworkStatus.ToString(),
                    Ram = data.Ram.ToString(),
                    Partition = data.Partition,
                    Cpu = data.Cpu.ToString(),
                    Osversion = data.Osversion,
                    Maj = data.Maj.ToString(),
                    prip = data.prip,
                    puip = data.puip
                };


                // PUSH DATA
                var content = new StringContent(JsonSerializer.Serialize(getData), Encoding.UTF8, "application/json");

                // A new client per run; the blocking .Result calls make Update wait for the server
                // reply.
                using (var client = new HttpClient())
                {
                    // Posting to an empty relative URI sends to this base address as is.
                    client.BaseAddress = new Uri("http://127.0.0.1:8000/api/update");

                    client.DefaultRequestHeaders.Add("Accept", "application/x-www-form-urlencoded");
                    var result = client.PostAsync("", content).Result;

                    Console.Write(result.Content.ReadAsStringAsync().Result);
                }

                if (data.Maj > 0)
                {
                    new WindowsUpdater().Update();
                }
            }
            
        }
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Mirrors DATA with string values, plus the API key field.
        /// </summary>
        private class GetData
        {
            public string API_KEY { get; set; }
            public string Badge { get; set; }
            public string Client { get; set; }
            public string Hostname { get; set; }
            public string NetworkStatus { get; set; }
            public string Ram { get; set; }
            public List<List<string>> Partition { get; set; }
            public string Cpu { get; set; }
            public string Osversion { get; set; }
            public string Maj { get; set; }
            public string prip { get; set; }
            public string puip { get; set; }
        }
    }
}
