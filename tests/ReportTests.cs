using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

namespace TallaVik.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// unshare comes from libc and acts on the calling thread only; it returns 0 on success and
        /// needs privileges to create a namespace.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int unshare(int flags);

        private const int CLONE_NEWNET = 0x40000000;
        /// <summary>
        /// Deleted before the run, so any install command found in it comes from this run.
        /// </summary>
        private static readonly string Log = Path.Combine(Path.GetTempPath(), "powershell.log");
        /// <summary>
        /// Resolved from the test output directory, four levels up.
        /// </summary>
        private static readonly string Stubs =
            Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

        [Fact]
        public void ServiceStartRunsTheMinuteTimerAndStopStopsIt()
        {
            Program service = new Program();
            // The timer field and OnStart/OnStop are not public, so reflection reaches them.
            System.Timers.Timer timer = (System.Timers.Timer)typeof(Program)
                .GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service);
            MethodInfo onStart = typeof(Program).GetMethod("OnStart", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo onStop = typeof(Program).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance);

            // OnStart takes the service arguments; an empty array is passed.
            onStart.Invoke(service, new object[] { new string[0] });
            Assert.True(timer.Enabled);
            Assert.Equal(60000, timer.Interval);

            onStop.Invoke(service, null);
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void TimerElapsedPostsThisMachinesReportThenInstallsPendingUpdates()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8000/");
            listener.Start();
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                // Status "1" with a count of "2" makes MaJ report 2, which shows up as Maj and
                // starts the install step.
                Registry.LocalMachine.CreateSubKey(PluginTests.VolatileKey).SetValue("IsConciergeActiveHoursAware", "1");
                Registry.LocalMachine.CreateSubKey(PluginTests.UsoKey).SetValue("uPENDEDUpdatesCount", "2");
                // Puts the stub commands ahead of any real powershell.
                Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + path);
                File.Delete(Log);

                Task run = Task.Run(() => new SystemManager().TimerElapsed(null, null));
                Task<HttpListenerContext> received = listener.GetContextAsync();
                // Returns when a report arrives or the run ends first, at most 60 s; in the latter
                // case the run's exception goes into the failure message.
                Task.WaitAny(new Task[] { received, run }, 60000);
                Assert.True(received.IsCompleted, "no report posted " + run.Exception);
                HttpListenerContext context = received.Result;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                // Answers with an empty body so the post completes and TimerElapsed moves on to
                // installing.
                context.Response.Close(new byte[0], false);
                // Waits for the install step to finish before the log is read.
                run.Wait(60000);

                Assert.Equal("/api/update", context.Request.Url.AbsolutePath);
                Assert.StartsWith("application/json", context.Request.ContentType);
                JsonElement report = JsonDocument.Parse(body).RootElement;
                Assert.Equal(Environment.MachineName, report.GetProperty("Hostname").GetString());
                Assert.Equal("0", report.GetProperty("NetworkStatus").GetString());
                // Ram is sent as a string that must parse to a positive number.
                Assert.True(int.Parse(report.GetProperty("Ram").GetString()) > 0, body);
                Assert.Equal("2", report.GetProperty("Maj").GetString());
                Assert.Contains("Install-WindowsUpdate -AcceptAll -IgnoreReboot", File.ReadAllText(Log));
            }
            finally
            {
                listener.Stop();
                Environment.SetEnvironmentVariable("PATH", path);
                Registry.LocalMachine.DeleteSubKeyTree(PluginTests.VolatileKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(PluginTests.UsoKey, false);
            }
        }

        [Fact]
        public void TimerElapsedSendsNothingWithoutANetwork()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8000/");
            listener.Start();
            try
            {
                Task<HttpListenerContext> received = listener.GetContextAsync();
                Exception failure = null;
                // A network namespace of its own leaves this thread only a loopback that is down.
                Thread offline = new Thread(() =>
                {
                    try
                    {
                        // The namespace belongs only to this thread, so the test host keeps its
                        // network.
                        Assert.Equal(0, unshare(CLONE_NEWNET));
                        new SystemManager().TimerElapsed(null, null);
                    }
                    catch (Exception e)
                    {
                        // Exceptions, failed asserts included, are kept and checked on the test
                        // thread, since a throw here would not fail the test.
                        failure = e;
                    }
                });
                offline.Start();
                offline.Join();

                // TimerElapsed must return normally when offline.
                Assert.Null(failure);
                // No request within 2 s of the run ending counts as nothing posted.
                Assert.False(received.Wait(2000), "a report was posted");
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
