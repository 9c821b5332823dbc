using Microsoft.Win32;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// The uninstall entry of a bundle install, hidden so that only the bundle's entry shows.
    /// </summary>
    class UninstallByBundleStep : UninstallInfoStep
    {
        public UninstallByBundleStep(string[] args)
            : base(args)
        {
        }

        protected override void WriteValues(RegistryKey key)
        {
            base.WriteValues(key);
            key.SetValue("SystemComponent", 1, RegistryValueKind.DWord);
        }
    }
}
