using Microsoft.Win32;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Puts the events host into the trusted zone.
    /// </summary>
    class CreateTrustedSites : InstallationStep
    {
        const string DomainKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\events.example";

        public override void Perform()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(DomainKey))
            {
                // The value name is the scheme and 2 is the Trusted sites zone, so only http is
                // mapped, for this user only.
                key.SetValue("http", 2, RegistryValueKind.DWord);
            }
        }
    }
}
