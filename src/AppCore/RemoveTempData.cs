using System.IO;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Deletes the downloaded package.
    /// </summary>
    class RemoveTempData : InstallationStep
    {
        public override void Perform()
        {
            File.Delete(Path.Combine(Path.GetTempPath(), "WebCompanion.zip"));
        }
    }
}
