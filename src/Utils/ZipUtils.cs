using System.IO.Compression;

namespace WebCompanionInstaller.Utils
{
    static class ZipUtils
    {
        /// <summary>
        /// True when the file opens as a zip and its entries can be listed.
        /// </summary>
        internal static bool IsZipValid(string path)
        {
            try
            {
                using (var archive = ZipFile.OpenRead(path))
                {
                    return archive.Entries.Count >= 0;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
