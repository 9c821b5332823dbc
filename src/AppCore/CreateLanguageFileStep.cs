using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes options\language.txt.
    /// </summary>
    class CreateLanguageFileStep : InstallationStep
    {
        public CreateLanguageFileStep(string[] args)
        {
        }

        public override void Perform()
        {
            // DataLanguage is the UI culture's LCID in hex, so en-US gives language=409.
            InstallUtils.WriteKeyValueFile(InstallUtils.GetNonAdminOptionsFolder(), "language.txt",
                "language=" + CommunicationUtils.DataCollector.DataLanguage);
        }
    }
}
