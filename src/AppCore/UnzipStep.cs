using System.IO;
using System.IO.Compression;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Extracts every entry of the zip into the folder, overwriting files.
    /// </summary>
    class UnzipStep : InstallationStep
    {
        readonly string zipPath;
        readonly string folder;

        public UnzipStep(string zipPath, string folder)
        {
            this.zipPath = zipPath;
            this.folder = folder;
        }

        public override void Perform()
        {
            using (var archive = ZipFile.OpenRead(zipPath))
            {
                foreach (var entry in archive.Entries)
                {
                    string path = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Folder entries have an empty Name and their folder was just created, so only
                    // files are extracted, overwriting existing ones.
                    if (entry.Name.Length > 0)
                    {
                        entry.ExtractToFile(path, true);
                    }
                }
            }
        }
    }
}
