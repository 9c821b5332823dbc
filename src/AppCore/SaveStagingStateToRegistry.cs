using Microsoft.Win32;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Stores IsStaging under LocalMachine, where EventService.GetStagingStatusFromRegistry reads it.
    /// </summary>
    class SaveStagingStateToRegistry : InstallationStep
    {
        readonly bool staging;

        public SaveStagingStateToRegistry(bool staging, string[] args)
        {
            this.staging = staging;
        }

        public override void Perform()
        {
            // Writing under LocalMachine needs admin rights; GetWcRegistryValue reads CurrentUser,
            // so it never sees this value.
            using (var key = Registry.LocalMachine.CreateSubKey(InstallUtils.WcRegistryKey))
            {
                key.SetValue("IsStaging", staging.ToString());
            }
        }
    }
}
