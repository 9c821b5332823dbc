/*
 * Builds the per-user folders and the registry key path from EventService.Company and
 * EventService.Product, and offers small helpers that the steps share: registry reads and writes
 * under CurrentUser, writing key=value files, and running an action whose failure either stops the
 * procedure as an InstallationException or is only traced. The non-admin install folder is under
 * roaming AppData, while GetLocalAppDataFolder is the company folder under local AppData, with
 * GetLocalAppDataWCFolder nested inside it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using WebCompanionInstaller.Events;
using WebCompanionInstaller.Exception;

namespace WebCompanionInstaller.Utils
{
    /// <summary>
    /// Names, folders and helpers shared by the installation steps.
    /// </summary>
    static class InstallUtils
    {
        internal const string WcProcessName = "WebCompanion";
        internal const string ScProcessName = "SearchCompanion";
        internal const string SearchFolderName = "Search";

        /// <summary>
        /// The Web Companion key, under CurrentUser or LocalMachine.
        /// </summary>
        internal static readonly string WcRegistryKey = string.Format(@"SOFTWARE\{0}\{1}", EventService.Company, EventService.Product);

        internal static string GetLocalAppDataFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), EventService.Company);
        }

        internal static string GetLocalAppDataWCFolder()
        {
            return Path.Combine(GetLocalAppDataFolder(), EventService.Product);
        }

        internal static string GetInstallFolderNonAdmin()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), EventService.Company, EventService.Product);
        }

        /// <summary>
        /// Same folder as GetInstallFolderNonAdmin: the program runs from where it is installed.
        /// </summary>
        internal static string GetWcRunFolderNonAdmin()
        {
            return GetInstallFolderNonAdmin();
        }

        internal static string GetNonAdminOptionsFolder()
        {
            return Path.Combine(GetInstallFolderNonAdmin(), "Options");
        }

        internal static string GetRoamingAppDataSearchFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), EventService.Company, SearchFolderName);
        }

        /// <summary>
        /// Normalises to an absolute path without a trailing separator, so "C:\a\b\" and "C:\a\b"
        /// compare equal as strings.
        /// </summary>
        internal static string fullPathToBeDeleted(string folder)
        {
            return Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        internal static string GetOSVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        /// <summary>
        /// Runs the action. A failure ends the procedure when interruptable, and is only traced otherwise.
        /// </summary>
        internal static void SafeCallInterruptable(bool interruptable, Action action)
        {
            try
            {
                action();
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Call failed: {0}", ex));
                if (interruptable)
                {
                    // An InstallationException is rethrown with throw, which keeps its stack; any
                    // other exception is wrapped, so callers only need to catch
                    // InstallationException.
                    if (ex is InstallationException)
                    {
                        throw;
                    }
                    throw new InstallationException(ex.Message, ex);
                }
            }
        }

        internal static string GetWcRegistryValue(string name)
        {
            // A missing key gives null, and so does a value that is not a string, for example a
            // DWORD.
            using (var key = Registry.CurrentUser.OpenSubKey(WcRegistryKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        internal static void SetWcRegistryValue(string name, string value)
        {
            // CreateSubKey opens the key if it exists; otherwise it creates the key along with any
            // missing parents.
            using (var key = Registry.CurrentUser.CreateSubKey(WcRegistryKey))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// Writes "key=value" lines into fileName in folder, creating the folder.
        /// </summary>
        internal static void WriteKeyValueFile(string folder, string fileName, params string[] lines)
        {
            // CreateDirectory does nothing when the folder already exists, and WriteAllLines
            // replaces any existing file.
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, fileName), lines);
            Trace.WriteLine("Written " + Path.Combine(folder, fileName));
        }
    }
}
