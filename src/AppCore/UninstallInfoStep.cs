using System.IO;
using System.Reflection;
using Microsoft.Win32;
using WebCompanionInstaller.Events;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Registers Web Companion in Programs and Features.
    /// </summary>
    class UninstallInfoStep : InstallationStep
    {
        internal const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\Web Companion";

        public UninstallInfoStep(string[] args)
        {
        }

        public override void Perform()
        {
            // Under CurrentUser, so the entry is per user; RemoveUninstallInfoStep deletes this
            // same key.
            using (var key = Registry.CurrentUser.CreateSubKey(UninstallKey))
            {
                WriteValues(key);
            }
        }

        /// <summary>
        /// Virtual so a subclass can change or add values; the key is open only for the duration of
        /// this call.
        /// </summary>
        protected virtual void WriteValues(RegistryKey key)
        {
            key.SetValue("DisplayName", EventService.Product);
            key.SetValue("DisplayVersion", CommunicationUtils.DataCollector.Version);
            key.SetValue("Publisher", EventService.Company);
            key.SetValue("InstallLocation", InstallUtils.GetInstallFolderNonAdmin());
            key.SetValue("DisplayIcon", Path.Combine(InstallUtils.GetWcRunFolderNonAdmin(), "WebCompanion.exe"));
            // Quoting keeps paths with spaces working, and -uninstall makes Main run RunUninstall.
            key.SetValue("UninstallString", string.Format("\"{0}\" -uninstall", Assembly.GetExecutingAssembly().Location));
        }
    }
}
