/*
 * Checks, one at a time, the pieces the procedures rely on: how StepExecuter walks a lazily built
 * step sequence and handles cancels and failing reports, download retries with a validator,
 * command-line parsing, the searches a selection offers, Exclusive pairs, the staging flag in the
 * registry, RestUtils requests against a TestServer, and the JSON names that BuildInfo serialises
 * to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Events;
using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Utils;
using Xunit;

namespace WebCompanionInstaller.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Records Perform and runs OnReport on Report, so a test can cancel after the step or make
        /// its report throw.
        /// </summary>
        class Step : IInstallationStep
        {
            public Action OnReport = () => { };
            public bool Performed;

            public void Init()
            {
            }

            public void Perform()
            {
                Performed = true;
            }

            public void Report()
            {
                OnReport();
            }
        }

        [Fact]
        public void StepExecuterStopsOnCancelBeforeBuildingTheNextStep()
        {
            var first = new Step();
            int built = 0;
            // built counts how far the executer pulled the sequence.
            IEnumerable<IInstallationStep> Procedure()
            {
                built++;
                yield return first;
                built++;
                yield return new Step();
                built++;
                yield return new Step();
            }

            // The cancel check turns true once first has performed, so the executer returns 1;
            // built is 2, because the sequence reached the second step but never the third.
            Assert.Equal(1, NonAdminController.StepExecuter(Procedure(), () => first.Performed));
            Assert.Equal(2, built);
        }

        [Fact]
        public void StepExecuterStopsOnAFailingReportOnlyWhenInterruptable()
        {
            foreach (bool interruptable in new[] { true, false })
            {
                var failing = new Step { OnReport = () => { throw new IOException("report failed"); } };
                var next = new Step();

                // When interruptable, the report's IOException ends the run with -1 and next is
                // skipped; otherwise the failure is passed over, the run returns 0 and next
                // performs.
                int result = NonAdminController.StepExecuter(new[] { failing, next }, () => false, interruptable);

                Assert.Equal(interruptable ? -1 : 0, result);
                Assert.Equal(!interruptable, next.Performed);
            }
        }

        [Fact]
        public void DownloadThatIsNotAZipFailsAfterEveryAttempt()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            using (var server = new TestServer(request => Encoding.ASCII.GetBytes("not a zip")))
            {
                Properties.Settings.Default["DownloadUrl"] = server.Url + "WebCompanion.zip";
                // The body "not a zip" fails ZipUtils.IsZipValid each time, so all 3 attempts are
                // requested before the InstallationException.
                var step = new DownloadStep(folder, TimeSpan.FromSeconds(10), 3, new string[0])
                {
                    Validator = ZipUtils.IsZipValid
                };

                Assert.Throws<InstallationException>(() => step.Perform());
                Assert.Equal(3, server.Requests);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CmdLineArgsReadFlagsAndValues()
        {
            // Names match case-insensitively with - or /. A flag followed by another flag ("-geo"
            // then "-count") gets an empty value, and the later "-geo" replaces "/GEO US". A
            // non-number falls back to the default 7, and a bare word is no key.
            var args = new CmdLineArgs(new[] { "stray", "-Silent", "/GEO", "US", "-partner", "p1", "-geo", "-count", "x" });

            Assert.True(args.CheckArg("silent"));
            Assert.Equal("US", new CmdLineArgs(new[] { "/GEO", "US" }).GetArgValue("geo"));
            Assert.Equal("", args.GetArgValue("geo"));
            Assert.Equal("p1", args.GetArgValue("partner"));
            Assert.Equal(7, args.GetIntArgValue("count", 7));
            Assert.Throws<KeyNotFoundException>(() => args.GetArgValue("stray"));
        }

        [Fact]
        public void UserSelectionOffersChineseSearchesOnlyToSilentChineseRuns()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // DataCollector reads CurrentUICulture, so the culture is switched on this thread and
            // restored in finally.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                CommunicationUtils.DataCollector = new DataCollector(new string[0]);
                InstallationParameters.SilentMode = true;
                Assert.Equal(new[] { WCInstaller.Search.BING, WCInstaller.Search.Q1 }, new UserSelection().ChineseAvailableSearches);

                InstallationParameters.SilentMode = false;
                var selection = new UserSelection();
                // Outside silent mode no Chinese search is offered, no homepage is set, and the
                // search stays YAHOO.
                Assert.Empty(selection.ChineseAvailableSearches);
                Assert.Null(selection.Homepage);
                Assert.Equal(WCInstaller.Search.YAHOO, selection.Search);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ExclusiveHoldsForSeparateInstancesOfOppositeGroups()
        {
            var vlc = new Exclusive("VLC");
            var opera = new Exclusive("OPERA");
            Assert.False(vlc.exlusive(vlc));
            Assert.True(vlc.exlusive(opera));
            var gom = new Exclusive("GOMPLAYER");
            Assert.False(gom.exlusive(vlc));
            Assert.True(gom.exlusive(opera));
            Assert.True(new Exclusive("OPERA").exlusive(new Exclusive("SUPERSOFTWARE")));
        }

        [Fact]
        public void StagingStateReadsBackWhatTheInstallSaved()
        {
            foreach (bool staging in new[] { true, false })
            {
                // The flag is written and read back through EventService for both values, so it
                // must round-trip true and false.
                new SaveStagingStateToRegistry(staging, new string[0]).Perform();
                Assert.Equal(staging, EventService.GetStagingStatusFromRegistry());
            }
            new SaveStagingStateToRegistry(true, new string[0]).Perform();
            // A stored value that is not boolean text, such as "yes", reads as false rather than
            // throwing; this value is under LocalMachine, not CurrentUser.
            using (var key = Registry.LocalMachine.OpenSubKey(InstallUtils.WcRegistryKey, true))
            {
                key.SetValue("IsStaging", "yes");
            }
            Assert.False(EventService.GetStagingStatusFromRegistry());
        }

        [Fact]
        public void RestUtilsSendAndReturnTheAnswer()
        {
            string body = null;
            using (var server = new TestServer(request =>
            {
                body = new StreamReader(request.InputStream).ReadToEnd();
                return Encoding.ASCII.GetBytes(request.HttpMethod + " " + request.Url.Query);
            }))
            {
                // The server echoes the method and query: GET shows the pairs joined in order, and
                // POST has an empty query and its JSON in the request body.
                Assert.Equal("GET ?a=1&b=2", RestUtils.SendGetRequest(server.Url,
                    new[] { new KeyValuePair<string, string>("a", "1"), new KeyValuePair<string, string>("b", "2") }));
                Assert.Equal("POST ", RestUtils.SendPostRequest(server.Url, "{\"x\":1}"));
                Assert.Equal("{\"x\":1}", body);
            }
            // Loopback port 1 normally refuses the connection, and SendPostRequest answers null
            // instead of throwing.
            Assert.Null(RestUtils.SendPostRequest("http://127.0.0.1:1/", "{}"));

            // Each answer that isn't 200 must give its connection back, or the pool runs dry.
            using (var server = new TestServer(request => Encoding.ASCII.GetBytes("accepted"), 202))
            {
                // The posts run on a background thread so that a hang fails the 30-second Join
                // rather than blocking the test run; 202 is a success status other than 200.
                var posts = new Thread(() =>
                {
                    for (int i = 0; i < 3; i++)
                        RestUtils.SendPostRequest(server.Url, "{}");
                }) { IsBackground = true };
                posts.Start();
                Assert.True(posts.Join(TimeSpan.FromSeconds(30)));
                Assert.Equal(3, server.Requests);
            }
        }

        [Fact]
        public void BuildInfoSendsTheServiceNamesAndBothKeysOfDoubledValues()
        {
            // Each positional argument is distinct, so every JSON name traces to one source, and
            // doubled values such as build number 7 show up under both names.
            var json = JObject.FromObject(new BuildInfo("2.0", "7", "mid", "src", "iid", "a", "i", "yahoo", "bing",
                "s0", "home", "home2", "h0", "file", "usage", "quote", "silent"));

            Assert.Equal("2.0", (string)json["buildversion"]);
            Assert.Equal("7", (string)json["buildnumber"]);
            Assert.Equal("7", (string)json["BuildNumber2"]);
            Assert.Equal("mid", (string)json["machineid"]);
            Assert.Equal("mid", (string)json["useridmac"]);
            Assert.Equal("silent", (string)json["LaunchMode"]);
            Assert.Equal("silent", (string)json["launch_mode"]);
            Assert.Equal("home2", (string)json["homepage_after_change"]);
            // LaunchType comes from none of the arguments and is "build" here.
            Assert.Equal("build", (string)json["LaunchType"]);
        }
    }
}
