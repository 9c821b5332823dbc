using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.Exception
{
    /// <summary>
    /// A failure that ends the installation procedure; StepExecuter returns -1 for it.
    /// </summary>
    public class InstallationException : System.Exception
    {
        public InstallationException(string message, System.Exception innerException = null)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Sends the error event, typed after the scenario: InstallError, UpdateError or UninstallError.
        /// </summary>
        public void Report()
        {
            RestUtils.SendErrorEvent(CommunicationUtils.CurrentScenario + "Error", Message);
        }
    }
}
