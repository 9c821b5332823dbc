using System.IO;
using System.Linq;
using WebCompanionInstaller.Events;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// From each folder up to the Melraria folder it lies in, deletes the folders that are empty;
    /// stops at one that isn't.
    /// </summary>
    class RemoveMelrariaEmptyDirectories : InstallationStep
    {
        readonly string[] folders;

        public RemoveMelrariaEmptyDirectories(string[] folders)
        {
            this.folders = folders;
        }

        public override void Perform()
        {
            foreach (var folder in folders)
            {
                for (var dir = new DirectoryInfo(folder); dir != null; dir = dir.Parent)
                {
                    if (dir.Exists)
                    {
                        if (dir.EnumerateFileSystemInfos().Any())
                        {
                            break;
                        }
                        dir.Delete();
                    }
                    if (dir.Name == EventService.Company)
                    {
                        break;
                    }
                }
            }
        }
    }
}
