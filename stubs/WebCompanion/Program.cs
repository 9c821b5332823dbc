// Stand-in for the installed Web Companion program. It appends its command line to
// WebCompanion.log beside itself; started with -afterinstall or -afterupdate it stays running
// for 60 seconds, as the real program stays in the background.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace WebCompanion
{
    static class Program
    {
        const string Relaunched = "WEBCOMPANION_STANDIN_RELAUNCHED";

        static void Main(string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebCompanion.exe");
            bool relaunched = Environment.GetEnvironmentVariable(Relaunched) != null;
            bool stays = args.Contains("-afterinstall") || args.Contains("-afterupdate");
            // Mono names a process after its runtime binary, so another process's
            // GetProcessesByName("WebCompanion") can't find this one: it stays running under a
            // copy of the runtime named WebCompanion, and this one waits for it.
            Process copy = null;
            if (stays && !relaunched && Type.GetType("Mono.Runtime") != null)
            {
                string runtime = Path.Combine(Path.GetTempPath(), "WebCompanion-runtime", "WebCompanion");
                if (!File.Exists(runtime))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(runtime));
                    File.Copy("/proc/self/exe", runtime);
                }
                var startInfo = new ProcessStartInfo(runtime, string.Format("\"{0}\" {1}", exe, string.Join(" ", args)))
                {
                    UseShellExecute = false
                };
                startInfo.EnvironmentVariables[Relaunched] = "1";
                copy = Process.Start(startInfo);
            }
            if (!relaunched)
            {
                File.AppendAllText(Path.ChangeExtension(exe, ".log"), string.Join(" ", args) + Environment.NewLine);
            }
            if (copy != null)
            {
                copy.WaitForExit();
            }
            else if (stays)
            {
                Thread.Sleep(TimeSpan.FromSeconds(60));
            }
        }
    }
}
