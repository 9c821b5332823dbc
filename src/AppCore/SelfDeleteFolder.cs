using System.Diagnostics;
using System.IO;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Deletes the install folder, which may hold this running installer; a development build
    /// (delete false) keeps it.
    /// </summary>
    class SelfDeleteFolder : InstallationStep
    {
        readonly string folder;
        readonly bool delete;

        public SelfDeleteFolder(string folder, bool delete)
        {
            this.folder = folder;
            this.delete = delete;
        }

        public override void Perform()
        {
            if (!delete)
            {
                Trace.WriteLine("Development build: keeping " + folder);
                return;
            }
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            catch (System.Exception ex) when (ex is IOException || ex is System.UnauthorizedAccessException)
            {
                // The running program's files are locked: delete them after it exits.
                Trace.WriteLine("Deleting after exit: " + folder);
                Process.Start(new ProcessStartInfo("cmd.exe", string.Format("/C timeout /t 3 & rmdir /s /q \"{0}\"", folder))
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false
                });
            }
        }
    }
}
