/*
 * Holds process-wide installer settings: fixed identifier GUIDs, a date stamp, a per-user profile
 * path, and the lists of folder and settings-file names that make up the per-user data layout. The
 * date stamp and the profile path are each computed on first read and then cached in static
 * fields. They keep that first result for the life of the process, and nothing here takes a lock.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace WebCompanionInstaller.Configuration
{
    internal static class Config
    {
        //WebAssistant tracking provider (TrackingHelper changes)
        internal static Guid UsageProviderGUID = new Guid("b740a43b-70d9-47ae-8a90-de238c5ac88a");
        internal static Guid DN2ReportProviderGUID = new Guid("1C9E8AE2-AD1E-4594-8530-065258EC8E39");

        /// <summary>
        /// These four are readonly, while the two provider GUIDs above them are plain static fields
        /// that other code may reassign.
        /// </summary>
        internal static readonly Guid ChromeFamilyGUID = new Guid("da8bf821-cba5-4900-846d-90b3782bdb10");
        internal static readonly Guid IeFamilyGUID = new Guid("a09a70ad-4e40-4ead-8a24-752980ee4b62");
        internal static readonly Guid FirefoxFamilyGUID = new Guid("0d2bd359-0813-47a8-9621-74d4ebef17ec");
        internal static readonly Guid EdgeFamilyGUID = new Guid("41c31bb2-a828-4c1b-bb4f-db3af138a0de");

        /// <summary>
        /// Null means the stamp has not been built yet; Today fills it on first read.
        /// </summary>
        static string _today = null;
        static internal string Today
        {
            get
            {
                if (_today == null)
                {
                    // Formatted as a four-digit year, two-digit month and two-digit day joined by
                    // underscores. Because it is cached, a process that runs past midnight keeps
                    // returning the day it first read.
                    _today = System.DateTime.Now.ToString("yyyy_MM_dd");
                }

                return _today;
            }
        }
        #region Fix yahoo after choice search

        private static string _userProfilePath;
        static internal string UserProfilePath
        {
            get
            {
                if (_userProfilePath == null)
                {
                    // Both values become usable as part of one path segment: every character from
                    // Path.GetInvalidFileNameChars is replaced with a dot.
                    string domain = Environment.GetEnvironmentVariable("USERDOMAIN");
                    string userAccount = Environment.GetEnvironmentVariable("USERNAME");
                    char[] invalidFilenameChars = Path.GetInvalidFileNameChars();
                    foreach (char c in invalidFilenameChars)
                    {
                        domain = domain.Replace(c, '.');
                        userAccount = userAccount.Replace(c, '.');
                    }

                    // ProgramData names the common data folder on the system drive.
                    _userProfilePath = string.Format(@"{0}\Web Companion\UserProfiles\{1}_{2}", Environment.GetEnvironmentVariable("ProgramData"), domain, userAccount);
                    // For domain DOM and user user1 the path is the ProgramData folder, then the
                    // fixed profile subpath, then DOM_user1. It is only built and traced here; no
                    // folder is created.
                    Trace.WriteLine(string.Format("[UserProfilePath] {0}", _userProfilePath));
                }
                return _userProfilePath;
            }
        }
        #endregion

        #region user folders
        /// <summary>
        /// Each pair is a settings file path relative to a data root and the folder that holds it;
        /// both entries sit in Settings.
        /// </summary>
        internal static readonly KeyValuePair<String, String>[] SettingsFiles = new[] { 
                new KeyValuePair<String, String>(@"Settings\WCSettings.txt", @"Settings"),
                new KeyValuePair<String, String>(@"Settings\WCLocalSettings.txt", @"Settings")
            };

        /// <summary>
        /// Eight per-user folder names; the roaming list below has the same names in the same
        /// order, except SearchAssist.
        /// </summary>
        internal static readonly String[] UserFilesFolders = new[] { 
                                                                        @"Settings",
                                                                        @"Commands",
                                                                        @"UserPrefs",
                                                                        @"SearchAssist",
                                                                        @"LogFiles",
                                                                        @"LogArchive",
                                                                        @"StaticFilters",
																        @"HPM"
                                                                      };

        internal static readonly String[] RoamingAppDataWCFolders = new[] { 
                                                                        @"Settings",
                                                                        @"Commands",
                                                                        @"UserPrefs",
                                                                        @"LogFiles",
                                                                        @"LogArchive",
                                                                        @"StaticFilters",
																        @"HPM"
                                                                      };
        #endregion
    }
}
