using System.ServiceProcess;
using System.Timers;

namespace TallaVik
{
    /// <summary>
    /// The service: every 60 s its timer hands the manager a report run.
    /// </summary>
    class Program : ServiceBase
    {
        private readonly SystemManager manager = new SystemManager();
        private readonly Timer timer = new Timer(60000);

        public static void Main()
        {
            ServiceBase.Run(new Program());
        }

        protected override void OnStart(string[] args)
        {
            timer.Elapsed += manager.TimerElapsed;
            timer.Start();
            manager.Start();
        }

        protected override void OnStop()
        {
            timer.Stop();
            manager.Stop();
        }
    }
}
