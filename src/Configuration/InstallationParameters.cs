namespace WebCompanionInstaller.Configuration
{
    internal static class InstallationParameters
    {
        /// <summary>
        /// Set by Main from -silent; when true, a failed run shows no error window.
        /// </summary>
        internal static bool SilentMode { get; set; }
    }
}
