using System;
using System.Text;
using System.Diagnostics;

namespace TallaVik.Plugins
{
    /// <summary>
    /// Updating Windows automatically
    /// 
    /// here is the command to run PowerShell
    /// Install-WindowsUpdate -AcceptAll -IgnoreReboot #The best cmdlet 
    /// 
    /// you will need the PSWindowsUpdate power shell module
    /// Install-Module PSWindowsUpdate 
    /// Import-Module PSWindowsUpdate 
    /// 
    /// Get-Service -Name VDS
    /// </summary>
    internal class WindowsUpdater
    {
        /// <summary>
        /// Blocks until PowerShell exits, which can take as long as the whole install.
        /// </summary>
        public void Update()
        {
            try
            {
                ProcessStartInfo ProcessInfo;
                Process Process;
                // IgnoreReboot leaves any restart for later; -Force installs the module without a
                // prompt.
                string command = "Install-Module PSWindowsUpdate -Force; Import-Module PSWindowsUpdate; Install-WindowsUpdate -AcceptAll -IgnoreReboot; exit; exit";
                // EncodedCommand expects Base64 of UTF-16LE, which Encoding.Unicode gives, so
                // quoting needs no escaping.
                byte[] buffers = Encoding.Unicode.GetBytes(command);
                var base64Command = Convert.ToBase64String(buffers);


                ProcessInfo = new ProcessStartInfo("powershell.exe", $"-EncodedCommand {base64Command}");

                ProcessInfo.CreateNoWindow = false;
                // Must be false for the redirections below to take effect.
                ProcessInfo.UseShellExecute = false;

                //output and error are the same stream
                ProcessInfo.RedirectStandardOutput = true;
                // Both streams are read to the end below, so a large output cannot fill the pipe
                // and stall WaitForExit.
                ProcessInfo.RedirectStandardError = true;

                // Any launch or wait failure is logged.
                Process = Process.Start(ProcessInfo);
                Process.BeginOutputReadLine();
                Process.BeginErrorReadLine();
                Process.WaitForExit();
                Process.Dispose();
            }
            catch (Exception ex)
            {
                //any error that can happen
                Console.WriteLine("Error->" + ex.Message);
            }
        }
    }
}
