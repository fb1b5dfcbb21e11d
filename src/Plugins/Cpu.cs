using System;
using System.Diagnostics;

namespace TallaVik.Plugins
{
    public class Cpu
    {
        /// <summary>
        /// quickly return CPU usage
        /// </summary>
        public int GetCPU()
        {
            // A fresh counter each call, so NextValue reads its first sample.
            PerformanceCounter cpuCounter = new PerformanceCounter();
            cpuCounter.CategoryName = "Processor";
            cpuCounter.CounterName = "% Processor Time";
            cpuCounter.InstanceName = "_Total";

            // Rounded to a whole percent, e.g. 37.6 becomes 38.
            return (int)Math.Round(cpuCounter.NextValue());
        }
    }
}
