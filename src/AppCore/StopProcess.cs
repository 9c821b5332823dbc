using System.Diagnostics;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Kills every process of the name and waits for it to end.
    /// </summary>
    class StopProcess : InstallationStep
    {
        readonly string name;

        public StopProcess(string name)
        {
            this.name = name;
        }

        public override void Perform()
        {
            foreach (var process in Process.GetProcessesByName(name))
            {
                Trace.WriteLine("Stopping " + name + " " + process.Id);
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
