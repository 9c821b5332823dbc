/*
 * Builds the ordered step sequences for installing, updating and removing the application without
 * administrator rights, and runs them. Each Get...Procedure method is an iterator: its setup code
 * and each step's constructor run only when StepExecuter asks for the next item, after the
 * previous step has finished. StepExecuter checks for cancellation before every step, then calls
 * Init, Perform and Report. It returns 0 for success, 1 for cancellation or -1 for an
 * InstallationException. The Run methods set the current scenario, then start execution.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Localization;
using WebCompanionInstaller.UI;
using WebCompanionInstaller.Utils;
using WebCompanionInstaller.Data;

namespace WebCompanionInstaller
{
    /// <summary>
    /// The alternative to AdminController for non-admin case.
    /// </summary>
    static class NonAdminController
    {
        /// <summary>
        /// Polled before each step; returning true ends the procedure with result 1.
        /// </summary>
        internal delegate bool IsCanceledHandler();

        #region Procedure getters

        /// <summary>
        /// Get Update procedure
        /// </summary>
        /// <param name="info">User selection</param>
        /// <param name="args">Arguments</param>
        /// <returns></returns>
        internal static IEnumerable<IInstallationStep> GetUpdateProcedure(UserSelection info, params string[] args)
        {
            string TempFolder = Path.GetTempPath();
            // Because this is an iterator, the counter is set and the owner read only when
            // enumeration begins, not when the method is called.
            CommunicationUtils.InitProgressCounter(12, "Preparing for upgrading Web Companion");

            //get the process owner
            string processOwner = ProcessAsUser.GetProcessOwner(Process.GetCurrentProcess().Id).ToLower();

            // The owner is lowercased, so matching system or its localized spellings ignores case.
            // An owner such as nt authority\system gives true, and the flag is later handed to the
            // post-update launch.
            bool RunAsUser = processOwner.Contains("system") || processOwner.Contains("système") || processOwner.Contains("sistema") ||
                processOwner.Contains("система");
            
            Trace.WriteLine("WebCompanionInstaller owner=" + processOwner);
            Trace.WriteLine("AsUser=" + RunAsUser);

            var argsReader = new CmdLineArgs(args);
            bool preprodMode = argsReader.CheckArg("preprod");
             
            // Info may be null; then nothing is reported and the steps still run.
            if (info != null)
            {
                //Send update homepage and search to analytics
                CommunicationUtils.ReportHomepageSearch(info.Homepage, info.Search);
            }

            yield return new UpdatePrerequisiteStep(args);

            yield return new GenerateInstallMachineIds(args);

            // The running process is stopped before the new files are downloaded and unpacked over
            // the install folder.
            yield return new StopProcess(InstallUtils.WcProcessName);

            // The validator runs ZipUtils.IsZipValid on the downloaded item. The update allows ten
            // minutes here, against two for a fresh install.
            yield return new DownloadStep(TempFolder, TimeSpan.FromMinutes(10), 10, args)                 
                {
                    Validator = (x => ZipUtils.IsZipValid(x))
                };

            // Expects the archive under the fixed zip name in the same temp folder that was given
            // to the download step.
            yield return new UnzipStep(Path.Combine(TempFolder, "WebCompanion.zip"), InstallUtils.GetInstallFolderNonAdmin());

            yield return new CreateConfigFile(args);
            yield return new SaveFirefoxPathToRegistry(false, args);
            yield return new RemoveUninstallInfoStep(args);
            yield return new UninstallInfoStep(args);
            // Both launches use the same executable. Only the second sets WaitForExit to false and
            // passes AsUser; this one leaves both at their defaults.
            yield return new RunWebCompanion(Path.Combine(InstallUtils.GetWcRunFolderNonAdmin(), "WebCompanion.exe"), new string[0])
            {
                silent = true,
                preprod = preprodMode,
                update = true,
                InitMessage = "Applying update for distributed components..."
            };
            
            yield return new RunWebCompanion(Path.Combine(InstallUtils.GetWcRunFolderNonAdmin(), "WebCompanion.exe"), new string[] { string.Empty })
            {
                preprod = preprodMode,
                AsUser = RunAsUser,
                afterupdate = true,
                WaitForExit = false,
                InitMessage = "Launching WC after update..."
            };
            
            yield return new ReportCompleteStep(ReportCompleteStep.InstallStatus.Complete, 
                ReportCompleteStep.Trigger.Update, processOwner);
        }

        /// <summary>
        /// Get installation procedure
        /// </summary>
        /// <param name="info">User selection</param>
        /// <param name="args">Arguments</param>
        /// <returns></returns>
        internal static IEnumerable<IInstallationStep> GetInstallationProcedure(UserSelection info, params string[] args)
        {
            string TempFolder = Path.GetTempPath();
            // Progress is set to 17 steps for install, 12 for update and 16 for uninstall. Keep the
            // count in line with the steps yielded below.
            CommunicationUtils.InitProgressCounter(17, "Preparing for installing Web Companion");
            // Install reports the chosen homepage and search; the uninstall procedure reports the
            // restore choices instead.
            if (info != null)
            {
                //Send install homepage and search to analytics
                CommunicationUtils.ReportHomepageSearch(info.Homepage, info.Search);
            }
            var argsReader = new CmdLineArgs(args);
            bool silentInstall = argsReader.CheckArg("silent");
            bool preprodMode = argsReader.CheckArg("preprod");
            bool runbundles = argsReader.CheckArg("runbundle");
            string geo = string.Empty;
            bool featureassistant = argsReader.CheckArg("featureassistant");
            // Each flag is true when its switch appears at all, whatever value follows it; the
            // names are matched in lower case.
            bool installStaging = argsReader.CheckArg("staging");
            bool installChrome = argsReader.CheckArg("chromesearch");
            bool searchenbl = argsReader.CheckArg("searchenbl");

            // geo stays empty unless the switch is present. A switch given with no following value
            // yields an empty string.
            if (argsReader.CheckArg("geo"))
            {
                geo = argsReader.GetArgValue("geo");
            }

            // These steps add up to the 17 set above: only one of the two branches after the unzip
            // step yields, so the total holds either way.
            yield return new GenerateInstallMachineIds(args);

            yield return new PrerequisitesStep();
            yield return new DownloadStep(TempFolder, TimeSpan.FromMinutes(2), 4, args)                 
                {
                    Validator = (x => ZipUtils.IsZipValid(x))
                };

            yield return new UnzipStep(Path.Combine(TempFolder, "WebCompanion.zip"), InstallUtils.GetInstallFolderNonAdmin());

            // With runbundle, the bundle-based uninstall step takes the place of writing the
            // uninstall information.
            if (runbundles)
            {
                yield return new UninstallByBundleStep(args);
            }
            else
            {
                yield return new UninstallInfoStep(args);
            }

            yield return new CreatePartnerFileStep(args);
            yield return new CreateInstallTxtFile(info, args);
            yield return new CreatePlatformInfoFileStep(args);
            yield return new CreateLanguageFileStep(args);
            yield return new CreateTrustedSites();
            yield return new SaveFirefoxPathToRegistry(true, args);
            yield return new SaveStagingStateToRegistry(installStaging, args);
            yield return new UpdateInstalledRegistry(true, args);
            yield return new SaveRevertSettingsInfo(args);

            // Both launches share the silent and preprod switches. Only this one carries geo,
            // chromesearch and searchenbl, and only the next carries featureassistant.
            yield return new RunWebCompanion(Path.Combine(InstallUtils.GetWcRunFolderNonAdmin(), "WebCompanion.exe"), new string[0])
            {
                silent = silentInstall,
                preprod = preprodMode,
                install = true,
                geo = geo,
                chromesearch = installChrome,
                searchenbl =searchenbl,
                InitMessage = "Applying Selected Configuration ..."
            };

            yield return new RunWebCompanion(Path.Combine(InstallUtils.GetWcRunFolderNonAdmin(), "WebCompanion.exe"), new string[0])
            {
                silent = silentInstall,
                preprod = preprodMode,
                afterinstall = true,
                featureassistant = featureassistant,
                WaitForExit = false,
                InitMessage = "Launching WC after install ..."
            };

            // Reached only if no step threw and no cancellation stopped enumeration, which is why
            // it reports Ok unconditionally.
            yield return new ReportInstallationResultStep(ReportInstallationResultStep.InstallState.Ok);
        }

        /// <summary>
        /// Get procedure to uninstall the program
        /// </summary>
        /// <param name="args">Arguments</param>
        /// <returns></returns>
        internal static IEnumerable<IInstallationStep> GetUnInstallationProcedure(UserSelection info, params string[] args)
        {
            // Sixteen matches the steps yielded below. Info may be null; then no restore choices
            // are reported and CreateUninstallFileStep receives null.
            CommunicationUtils.InitProgressCounter(16, "Preparing for removing Web Companion");
            if (info != null)
            {
                //Send uninstall restore homepage and search to analytics
                CommunicationUtils.ReportRestoreInfo(info.RestoreHomepage, info.RestoreSearch);
            }

            yield return new GenerateInstallMachineIds(args);
            yield return new StopProcess(InstallUtils.WcProcessName);
            yield return new StopProcess(InstallUtils.ScProcessName);
            yield return new CreateUninstallFileStep(info, args);
            
            yield return new RemoveUninstallInfoStep(args);

            yield return new RemoveAppdataFolder(InstallUtils.GetLocalAppDataFolder(), InstallUtils.WcProcessName);
            yield return new RemoveAppdataFolder(InstallUtils.GetLocalAppDataFolder(), InstallUtils.ScProcessName);
            yield return new RemoveAppdataFolder(InstallUtils.GetLocalAppDataFolder(), InstallUtils.SearchFolderName);
            yield return new RemoveFolder(InstallUtils.GetNonAdminOptionsFolder());
            yield return new RemoveFolder(InstallUtils.GetLocalAppDataWCFolder());
            yield return new RemoveFolder(InstallUtils.GetRoamingAppDataSearchFolder());

            yield return new RemoveShortcut(args);

            // Runs after the folder removals, so directories they emptied can be cleared as well.
            yield return new RemoveMelrariaEmptyDirectories(
                new[]{
                        InstallUtils.GetNonAdminOptionsFolder(), 
                        InstallUtils.GetLocalAppDataFolder() });
            yield return new UpdateInstalledRegistry(false, args);
            yield return new RemoveTempData();
            // Last step, after the registry update and temp cleanup. Its second argument is true
            // unless the collected version string is exactly 1.0.0.0.
            yield return new SelfDeleteFolder(
                InstallUtils.fullPathToBeDeleted(InstallUtils.GetInstallFolderNonAdmin()),
                CommunicationUtils.DataCollector.Version != "1.0.0.0");
        }

        /// <summary>
        /// step executer + exception guard
        /// </summary>
        /// <param name="procedure">Steps to execute</param>
        /// <param name="isCanceled">Cancellation check</param>
        /// <param name="bInterruptOnReportError">Whether a failing Init or Report interrupts the procedure</param>
        /// <returns></returns>
        internal static int StepExecuter(IEnumerable<IInstallationStep> procedure, IsCanceledHandler isCanceled, bool bInterruptOnReportError = true)
        {
            try
            {
                // Iterating the procedure is what constructs each step, so an
                // InstallationException thrown by a constructor lands in the same catch.
                foreach (var step in procedure)
                {
                    // Checked only between steps: a step already running completes, and a cancel
                    // takes effect before the next one.
                    if (isCanceled())
                        return 1;

                    // Init and Report go through SafeCallInterruptable with the caller's flag.
                    // Perform is called directly, so an InstallationException from it always ends
                    // the procedure.
                    InstallUtils.SafeCallInterruptable(bInterruptOnReportError, () => step.Init());
                    step.Perform();
                    InstallUtils.SafeCallInterruptable(bInterruptOnReportError, () => step.Report());
                }
            }
            catch (InstallationException ex)
            {
                // The failure report is wrapped with interruption turned off. Exceptions of other
                // types are not caught here and reach the caller.
                InstallUtils.SafeCallInterruptable(false, () => ex.Report());
                return -1;
            }

            return 0; // All ok
        }

        #endregion

        #region Run procedures
        internal static int RunInstallation(IsCanceledHandler isCanceled, UserSelection info, params string[] args)
        {
            // Set before enumeration starts, so the scenario is already in place when the
            // procedure's setup code runs.
            CommunicationUtils.CurrentScenario = CommunicationUtils.Scenarion.Install;
            return StepExecuter(
                GetInstallationProcedure(info, args),
                isCanceled);
        }

        internal static int RunUninstall(IsCanceledHandler isCanceled, UserSelection info, params string[] args)
        {
            CommunicationUtils.CurrentScenario = CommunicationUtils.Scenarion.Uninstall;
            // Uninstall is the only procedure that passes false for Init and Report failures;
            // install and update take the default true.
            return StepExecuter(
                GetUnInstallationProcedure(info, args),
                isCanceled, 
                false);
        }

        public static int RunUpdate(IsCanceledHandler isCanceled, UserSelection info, params string[] args)
        {
            CommunicationUtils.CurrentScenario = CommunicationUtils.Scenarion.Update;
            return StepExecuter(GetUpdateProcedure(info, args), isCanceled);
        }
        #endregion
    }
}
