using System;
using System.Diagnostics;
using System.Windows;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.UI;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller
{
    /// <summary>
    /// The start: installs, updates (-update) or uninstalls (-uninstall) Web Companion.
    /// </summary>
    static class Installer
    {
        /// <summary>
        /// True while Web Companion runs.
        /// </summary>
        internal static bool SuiteState
        {
            // Counts processes with this name in every session, not only this user's.
            get { return Process.GetProcessesByName(InstallUtils.WcProcessName).Length > 0; }
        }

        [STAThread]
        static int Main(string[] args)
        {
            var argsReader = new CmdLineArgs(args);
            InstallationParameters.SilentMode = argsReader.CheckArg("silent");
            // Set before any procedure runs, because the steps read the collector.
            CommunicationUtils.DataCollector = new DataCollector(args);
            var info = new UserSelection();

            int result;
            ErrorType errorType;
            // Uninstall is checked first, so a command line with both -uninstall and -update
            // uninstalls.
            if (argsReader.CheckArg("uninstall"))
            {
                errorType = ErrorType.UninstallError;
                result = NonAdminController.RunUninstall(() => false, info, args);
            }
            else if (argsReader.CheckArg("update"))
            {
                errorType = ErrorType.UpdateError;
                result = NonAdminController.RunUpdate(() => false, info, args);
            }
            else
            {
                errorType = ErrorType.InstallError;
                result = NonAdminController.RunInstallation(() => false, info, args);
            }

            Trace.WriteLine("Result: " + result);
            // Only -1 shows the error window; the result is also the process exit code.
            if (result == -1 && !InstallationParameters.SilentMode)
            {
                ShowError(errorType);
            }
            return result;
        }

        /// <summary>
        /// Kept apart from Main, so a silent run never loads WPF.
        /// </summary>
        static void ShowError(ErrorType errorType)
        {
            new Application().Run(new Window
            {
                Title = "Web Companion",
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = new ErrorView(errorType)
            });
        }
    }
}
