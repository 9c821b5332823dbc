namespace WebCompanionInstaller.UI
{
    /// <summary>
    /// Main picks one of these per procedure and hands it to ErrorView.
    /// </summary>
    public enum ErrorType
    {
        InstallError,
        UninstallError,
        UpdateError,
        InternetError
    }
}
