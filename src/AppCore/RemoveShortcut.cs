using System;
using System.IO;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Deletes the Web Companion shortcut from the Desktop and the Start Menu.
    /// </summary>
    class RemoveShortcut : InstallationStep
    {
        public RemoveShortcut(string[] args)
        {
        }

        public override void Perform()
        {
            foreach (var folder in new[] { Environment.SpecialFolder.Desktop, Environment.SpecialFolder.Programs })
            {
                string shortcut = Path.Combine(Environment.GetFolderPath(folder), "Web Companion.lnk");
                if (File.Exists(shortcut))
                {
                    File.Delete(shortcut);
                }
            }
        }
    }
}
