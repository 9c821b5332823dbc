/*
 * Runs whole procedures through NonAdminController and checks what they leave on disk, in the
 * registry and in the log the installed program writes. Each test starts and ends with Reset,
 * which stops the process and removes the registry entries and the install and local folders. The
 * constructor points DownloadUrl at a TestServer that serves a zip of the WebCompanion.exe beside
 * the tests. The tests share the user's real folders and registry, so parallel running is disabled
 * for the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Properties;
using WebCompanionInstaller.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebCompanionInstaller.Tests
{
    /// <summary>
    /// Install, update and uninstall, started as Installer.Main starts them, against a package
    /// of the stand-in WebCompanion.exe served here.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Every request gets a freshly built package, so server.Requests counts downloads.
        /// </summary>
        readonly TestServer server = new TestServer(request => Package());
        readonly string installFolder = InstallUtils.GetInstallFolderNonAdmin();

        public JobTests()
        {
            Reset();
            // Settings.Default is shared, so this changes the download address for the whole
            // process until another test sets it.
            Settings.Default["DownloadUrl"] = server.Url + "WebCompanion.zip";
        }

        public void Dispose()
        {
            Reset();
            server.Dispose();
        }

        [Fact]
        public void InstallUnpacksConfiguresRegistersAndRunsWebCompanion()
        {
            Install("-silent", "-geo", "US", "-partner", "p1", "-campaign", "c1");

            Assert.True(File.Exists(Path.Combine(installFolder, "WebCompanion.exe")));
            string options = InstallUtils.GetNonAdminOptionsFolder();
            Assert.Equal(new[] { "partner=p1", "campaign=c1" }, File.ReadAllLines(Path.Combine(options, "partner.txt")));
            // install.txt holds today's date from Config, an empty homepage and the selection's
            // default search, since no search argument was given.
            Assert.Equal(new[] { "date=" + Config.Today, "homepage=", "search=yahoo" }, File.ReadAllLines(Path.Combine(options, "install.txt")));
            Assert.Equal("True", InstallUtils.GetWcRegistryValue("Installed"));
            using (var key = Registry.CurrentUser.OpenSubKey(UninstallInfoStep.UninstallKey))
            {
                Assert.Equal(Path.Combine(installFolder, "WebCompanion.exe"), key.GetValue("DisplayIcon"));
            }
            // The program logs its arguments: the install passes -silent, -install and -geo, but
            // not partner or campaign, which went into partner.txt instead.
            WaitForLog("-silent -install -geo US");
        }

        [Fact]
        public void UpdateStopsWebCompanionAndRunsTheNewOne()
        {
            Install("-silent");
            var running = Process.GetProcessesByName(InstallUtils.WcProcessName).Select(p => p.Id).ToList();
            Assert.NotEmpty(running);

            // () => false is the cancel check, so no step is cancelled; the update must stop every
            // process that ran before it and start the new one with -afterupdate.
            Assert.Equal(0, NonAdminController.RunUpdate(() => false, Start("-update", "-silent"), "-update", "-silent"));

            Assert.DoesNotContain(Process.GetProcessesByName(InstallUtils.WcProcessName), p => running.Contains(p.Id));
            WaitForLog("-silent -update");
            WaitForLog("-afterupdate");
        }

        [Fact]
        public void UninstallRemovesFoldersAndRegistrationAndKeepsTheRestoreChoices()
        {
            Install("-silent");
            string cache = Path.Combine(InstallUtils.GetLocalAppDataFolder(), "WebCompanion.exe_Url_1");
            Directory.CreateDirectory(cache);
            Directory.CreateDirectory(InstallUtils.GetLocalAppDataWCFolder());
            var info = Start("-uninstall", "-silent");
            info.RestoreHomepage = true;

            Assert.Equal(0, NonAdminController.RunUninstall(() => false, info, "-uninstall", "-silent"));

            Assert.Empty(Process.GetProcessesByName(InstallUtils.WcProcessName));
            Assert.False(Directory.Exists(InstallUtils.GetNonAdminOptionsFolder()));
            Assert.False(Directory.Exists(InstallUtils.GetLocalAppDataFolder()));
            Assert.Null(Registry.CurrentUser.OpenSubKey(UninstallInfoStep.UninstallKey));
            Assert.Equal("False", InstallUtils.GetWcRegistryValue("Installed"));
            // RestoreHomepage, set above, is recorded as True, and the untouched RestoreSearch as
            // False.
            Assert.Equal(new[] { "date=" + Config.Today, "restorehomepage=True", "restoresearch=False" },
                File.ReadAllLines(Path.Combine(Config.UserProfilePath, "uninstall.txt")));
        }

        [Fact]
        public void InstallOverAnInstallAndUpdateOfNothingFail()
        {
            Assert.Equal(-1, NonAdminController.RunUpdate(() => false, Start("-update", "-silent"), "-update", "-silent"));
            Assert.Equal(0, server.Requests);

            Install("-silent");
            // A second install fails with -1 without downloading again: the request count stays at
            // the single download from the first install.
            Assert.Equal(-1, NonAdminController.RunInstallation(() => false, Start("-silent"), "-silent"));
            Assert.Equal(1, server.Requests);
        }

        /// <summary>
        /// What Installer.Main does before it runs a procedure.
        /// </summary>
        static UserSelection Start(params string[] args)
        {
            InstallationParameters.SilentMode = new CmdLineArgs(args).CheckArg("silent");
            CommunicationUtils.DataCollector = new DataCollector(args);
            return new UserSelection();
        }

        void Install(params string[] args)
        {
            Assert.Equal(0, NonAdminController.RunInstallation(() => false, Start(args), args));
            WaitForLog("-silent -afterinstall");
        }

        void WaitForLog(string line)
        {
            string log = Path.Combine(installFolder, "WebCompanion.log");
            // Polls up to 100 times, 100 ms apart (about 10 seconds), because the program writes
            // its log after the procedure returns. The final assert reports a missing line, and
            // ReadAllLines throws if the log never appeared.
            for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllLines(log).Contains(line)); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(line, File.ReadAllLines(log));
        }

        static byte[] Package()
        {
            var data = new MemoryStream();
            // The archive must be disposed before ToArray, because the zip's central directory is
            // written on dispose.
            using (var archive = new ZipArchive(data, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebCompanion.exe"), "WebCompanion.exe");
            }
            return data.ToArray();
        }

        void Reset()
        {
            // Cleanup reuses the procedures' own steps; DeleteSubKeyTree with false does not throw
            // when the key is absent.
            new StopProcess(InstallUtils.WcProcessName).Perform();
            Registry.CurrentUser.DeleteSubKeyTree(InstallUtils.WcRegistryKey, false);
            new RemoveUninstallInfoStep(null).Perform();
            new RemoveFolder(installFolder).Perform();
            new RemoveFolder(InstallUtils.GetLocalAppDataFolder()).Perform();
        }
    }
}
