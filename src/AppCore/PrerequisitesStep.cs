using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Stops an install when Web Companion is installed already.
    /// </summary>
    class PrerequisitesStep : InstallationStep
    {
        public override void Perform()
        {
            bool installed;
            if (bool.TryParse(InstallUtils.GetWcRegistryValue("Installed"), out installed) && installed)
            {
                throw new InstallationException("Web Companion is already installed");
            }
        }
    }
}
