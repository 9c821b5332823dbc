using Microsoft.Win32;

namespace WebCompanionInstaller.AppCore
{
    class RemoveUninstallInfoStep : InstallationStep
    {
        public RemoveUninstallInfoStep(string[] args)
        {
        }

        public override void Perform()
        {
            // false makes a missing key a no-op instead of an ArgumentException.
            Registry.CurrentUser.DeleteSubKeyTree(UninstallInfoStep.UninstallKey, false);
        }
    }
}
