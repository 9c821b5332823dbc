using System.IO;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Deletes every subfolder of folder whose name starts with name.
    /// </summary>
    class RemoveAppdataFolder : InstallationStep
    {
        readonly string folder;
        readonly string name;

        public RemoveAppdataFolder(string folder, string name)
        {
            this.folder = folder;
            this.name = name;
        }

        public override void Perform()
        {
            if (Directory.Exists(folder))
            {
                // The pattern matches only direct subfolders, e.g. name "WebCompanion.exe" matches
                // "WebCompanion.exe_Url_1"; an empty name matches every subfolder.
                foreach (var subfolder in Directory.GetDirectories(folder, name + "*"))
                {
                    Directory.Delete(subfolder, true);
                }
            }
        }
    }
}
