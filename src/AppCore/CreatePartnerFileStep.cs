using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes options\partner.txt.
    /// </summary>
    class CreatePartnerFileStep : InstallationStep
    {
        public CreatePartnerFileStep(string[] args)
        {
        }

        public override void Perform()
        {
            // Both values are empty when their argument is absent, which gives bare "partner=" and
            // "campaign=" lines.
            InstallUtils.WriteKeyValueFile(InstallUtils.GetNonAdminOptionsFolder(), "partner.txt",
                "partner=" + CommunicationUtils.DataCollector.Partner,
                "campaign=" + CommunicationUtils.DataCollector.Campaign);
        }
    }
}
