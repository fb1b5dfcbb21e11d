using System;
using System.Text.Json;

using System.Net.Sockets;
using TallaVik;
using TallaVik.Plugins;
using System.Timers;

namespace TallaVik
{
    public class SystemManager
    {
        // METHOD ON ELAPSED EVENT FOR TIMER
        public void TimerElapsed(Object sender, ElapsedEventArgs e)
        {
            SystemUpdate sysUpt = new SystemUpdate();
            sysUpt.Update();
        }
        // END TIMERELAPSED EVENT

        public void Start()
        {
            // Empty on purpose for the host's start hook; any timer must be wired elsewhere.
            return;
        }

        public void Stop()
        {
            return;
        }

    }
}
