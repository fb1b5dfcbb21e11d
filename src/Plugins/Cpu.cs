using System;
using System.Diagnostics;
using System.Threading;

namespace TallaVik.Plugins
{
    public class Cpu
    {
        /// <summary>
        /// quickly return CPU usage
        /// </summary>
        public int GetCPU()
        {
            // A fresh counter each call: its first NextValue is 0, so the second sample, a second
            // later, is the one returned.
            PerformanceCounter cpuCounter = new PerformanceCounter();
            cpuCounter.CategoryName = "Processor";
            cpuCounter.CounterName = "% Processor Time";
            cpuCounter.InstanceName = "_Total";

            cpuCounter.NextValue();
            Thread.Sleep(1000);

            // Rounded to a whole percent, e.g. 37.6 becomes 38.
            return (int)Math.Round(cpuCounter.NextValue());
        }
    }
}
