using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes options\config.txt: the version and whether -preprod was given.
    /// </summary>
    class CreateConfigFile : InstallationStep
    {
        readonly bool preprod;

        public CreateConfigFile(string[] args)
        {
            preprod = new CmdLineArgs(args).CheckArg("preprod");
        }

        public override void Perform()
        {
            // Rewrites the whole file on every run; preprod is written as "True" or "False" by
            // bool's ToString.
            InstallUtils.WriteKeyValueFile(InstallUtils.GetNonAdminOptionsFolder(), "config.txt",
                "version=" + CommunicationUtils.DataCollector.Version,
                "preprod=" + preprod);
        }
    }
}
