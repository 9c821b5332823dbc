using System.Collections.Generic;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes uninstall.txt into the user's profile folder, which the uninstall leaves: the date,
    /// and the restore choices when a selection is given.
    /// </summary>
    class CreateUninstallFileStep : InstallationStep
    {
        readonly UserSelection info;

        public CreateUninstallFileStep(UserSelection info, string[] args)
        {
            this.info = info;
        }

        public override void Perform()
        {
            var lines = new List<string> { "date=" + Config.Today };
            if (info != null)
            {
                lines.Add("restorehomepage=" + info.RestoreHomepage);
                lines.Add("restoresearch=" + info.RestoreSearch);
            }
            InstallUtils.WriteKeyValueFile(Config.UserProfilePath, "uninstall.txt", lines.ToArray());
        }
    }
}
