using System.Configuration;

namespace WebCompanionInstaller.Properties
{
    /// <summary>
    /// Application settings; a release sets its values in WebCompanionInstaller.exe.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Where the Web Companion package is downloaded from.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://localhost:8080/WebCompanion.zip")]
        public string DownloadUrl
        {
            get { return (string)this["DownloadUrl"]; }
        }
    }
}
