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
                ProcessStartInfo processInfo;
                Process process;
                // IgnoreReboot leaves any restart for later; -Force installs the module without a
                // prompt.
                string command = "Install-Module PSWindowsUpdate -Force; Import-Module PSWindowsUpdate; Install-WindowsUpdate -AcceptAll -IgnoreReboot; exit; exit";
                // EncodedCommand expects Base64 of UTF-16LE, which Encoding.Unicode gives, so
                // quoting needs no escaping.
                byte[] buffers = Encoding.Unicode.GetBytes(command);
                var base64Command = Convert.ToBase64String(buffers);


                processInfo = new ProcessStartInfo("powershell.exe", $"-EncodedCommand {base64Command}");

                processInfo.CreateNoWindow = false;
                // Must be false for the redirections below to take effect.
                processInfo.UseShellExecute = false;

                processInfo.RedirectStandardOutput = true;
                // Both streams are read to the end below, so a large output cannot fill the pipe
                // and stall WaitForExit.
                processInfo.RedirectStandardError = true;

                // Any launch or wait failure is logged.
                process = Process.Start(processInfo);
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit();
                process.Dispose();
            }
            catch (Exception ex)
            {
                //any error that can happen
                Console.WriteLine("Error->" + ex.Message);
            }
        }
    }
}
