using System;
using System.Diagnostics;
using System.Threading;

namespace Setup
{
    /// <summary>
    /// Registers ASP.NET for an IIS virtual directory, as the launcher's IIS branch asks.
    /// </summary>
    public class IISHelper
    {
        /// <summary>
        /// vDirPath is the ADSI path of the virtual directory (IIS://localhost/W3SVC/1/Root/name).
        /// On a background thread, runs that framework version's aspnet_regiis -s for it, and
        /// tries again each second until it succeeds, as IIS refuses it until the directory runs.
        /// </summary>
        public void DoAspnetRegistration(string vDirPath, string version)
        {
            string regiis = string.Format("{0}\\Microsoft.NET\\Framework\\v{1}\\aspnet_regiis.exe", Environment.GetEnvironmentVariable("windir"), version);
            string metabasePath = vDirPath.Substring(vDirPath.IndexOf("W3SVC", StringComparison.OrdinalIgnoreCase));

            Thread t = new Thread(delegate ()
            {
                try
                {
                    while (true)
                    {
                        ProcessStartInfo si = new ProcessStartInfo(regiis, "-s " + metabasePath);
                        si.UseShellExecute = false;
                        si.CreateNoWindow = true;
                        Process p = Process.Start(si);
                        p.WaitForExit();
                        if (p.ExitCode == 0)
                            return;
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception) { }
            });
            t.IsBackground = true;
            t.Start();
        }
    }
}
