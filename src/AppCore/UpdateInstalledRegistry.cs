using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    class UpdateInstalledRegistry : InstallationStep
    {
        readonly bool installed;

        public UpdateInstalledRegistry(bool installed, string[] args)
        {
            this.installed = installed;
        }

        public override void Perform()
        {
            // Stored as "True" or "False", the text UpdatePrerequisiteStep parses.
            InstallUtils.SetWcRegistryValue("Installed", installed.ToString());
        }
    }
}
