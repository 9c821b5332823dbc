using System;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes options\platform.txt.
    /// </summary>
    class CreatePlatformInfoFileStep : InstallationStep
    {
        public CreatePlatformInfoFileStep(string[] args)
        {
        }

        public override void Perform()
        {
            // is64bit describes the OS, not this process, so a 32-bit installer on 64-bit Windows
            // writes True.
            InstallUtils.WriteKeyValueFile(InstallUtils.GetNonAdminOptionsFolder(), "platform.txt",
                "os=" + InstallUtils.GetOSVersion(),
                "is64bit=" + Environment.Is64BitOperatingSystem);
        }
    }
}
