using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Stops an update when Web Companion is not installed.
    /// </summary>
    class UpdatePrerequisiteStep : InstallationStep
    {
        public UpdatePrerequisiteStep(string[] args)
        {
        }

        public override void Perform()
        {
            bool installed;
            // A missing, unparsable or False value all stop the update; bool.TryParse ignores
            // case.
            if (!bool.TryParse(InstallUtils.GetWcRegistryValue("Installed"), out installed) || !installed)
            {
                throw new InstallationException("Web Companion is not installed");
            }
        }
    }
}
