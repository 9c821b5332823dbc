using Microsoft.Win32;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Stores Firefox's exe path as FirefoxPath: always when overwrite, else only when none is stored.
    /// </summary>
    class SaveFirefoxPathToRegistry : InstallationStep
    {
        const string FirefoxKey = @"SOFTWARE\Mozilla\Mozilla Firefox";
        readonly bool overwrite;

        public SaveFirefoxPathToRegistry(bool overwrite, string[] args)
        {
            this.overwrite = overwrite;
        }

        public override void Perform()
        {
            string path = null;
            using (var key = Registry.LocalMachine.OpenSubKey(FirefoxKey))
            {
                // CurrentVersion names the subkey that holds Main, so version "X" is read from
                // "X\Main" under PathToExe.
                string version = key == null ? null : key.GetValue("CurrentVersion") as string;
                if (version != null)
                {
                    using (var main = key.OpenSubKey(version + @"\Main"))
                    {
                        path = main == null ? null : main.GetValue("PathToExe") as string;
                    }
                }
            }
            // A stored empty string counts as set; path must be non-null because registry values
            // cannot be null.
            if (path != null && (overwrite || InstallUtils.GetWcRegistryValue("FirefoxPath") == null))
            {
                InstallUtils.SetWcRegistryValue("FirefoxPath", path);
            }
        }
    }
}
