using System.Collections.Generic;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Writes options\install.txt: the date, and the selected homepage and search when a selection is given.
    /// </summary>
    class CreateInstallTxtFile : InstallationStep
    {
        readonly UserSelection info;

        public CreateInstallTxtFile(UserSelection info, string[] args)
        {
            this.info = info;
        }

        public override void Perform()
        {
            var lines = new List<string> { "date=" + Config.Today };
            if (info != null)
            {
                lines.Add("homepage=" + info.Homepage);
                lines.Add("search=" + info.Search);
            }
            InstallUtils.WriteKeyValueFile(InstallUtils.GetNonAdminOptionsFolder(), "install.txt", lines.ToArray());
        }
    }
}
