using Microsoft.Win32;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Keeps the browser's homepage and default search, to revert to them later.
    /// </summary>
    class SaveRevertSettingsInfo : InstallationStep
    {
        public SaveRevertSettingsInfo(string[] args)
        {
        }

        public override void Perform()
        {
            InstallUtils.SetWcRegistryValue("RevertHomepage", Read(@"Software\Microsoft\Internet Explorer\Main", "Start Page"));
            InstallUtils.SetWcRegistryValue("RevertSearch", Read(@"Software\Microsoft\Internet Explorer\SearchScopes", "DefaultScope"));
        }

        static string Read(string keyName, string valueName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(keyName))
            {
                // A missing key, a missing value or a non-string value becomes empty, so
                // SetWcRegistryValue never receives null.
                return (key == null ? null : key.GetValue(valueName) as string) ?? string.Empty;
            }
        }
    }
}
