using System.IO;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Deletes the folder with all its contents; a missing folder is not an error.
    /// </summary>
    class RemoveFolder : InstallationStep
    {
        readonly string folder;

        public RemoveFolder(string folder)
        {
            this.folder = folder;
        }

        public override void Perform()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
