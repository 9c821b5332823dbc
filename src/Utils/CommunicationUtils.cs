using System.Diagnostics;
using WebCompanionInstaller.Events;

namespace WebCompanionInstaller.Utils
{
    /// <summary>
    /// The running scenario, its progress and the selection reports sent to analytics.
    /// </summary>
    static class CommunicationUtils
    {
        /// <summary>
        /// Steps branch on this; for Install, GenerateInstallMachineIds always makes a new install
        /// id.
        /// </summary>
        internal enum Scenarion
        {
            Install,
            Uninstall,
            Update
        }

        static int progress;
        static int progressTotal;

        internal static Scenarion CurrentScenario { get; set; }
        internal static DataCollector DataCollector { get; set; }

        internal static void InitProgressCounter(int total, string message)
        {
            // Restarts the count; e.g. total 10 makes the third increment trace "[3/10] message".
            progress = 0;
            progressTotal = total;
            Trace.WriteLine(message);
        }

        internal static void IncrementProgress(string message)
        {
            progress++;
            Trace.WriteLine(string.Format("[{0}/{1}] {2}", progress, progressTotal, message));
        }

        internal static void ReportHomepageSearch(string homepage, string search)
        {
            // Reads DataCollector, so Main must have set it before this call.
            EventService.Instance.SendInstallStateEvent("HomepageSearch", new BuildInfo
            {
                Homepage = homepage,
                Search = search,
                BuildVersionNumber = DataCollector.Version,
                PartnerCode = DataCollector.Partner,
                CampaignName = DataCollector.Campaign
            });
        }

        internal static void ReportRestoreInfo(bool restoreHomepage, bool restoreSearch)
        {
            EventService.Instance.SendInstallStateEvent("RestoreInfo",
                new { RestoreHomepage = restoreHomepage, RestoreSearch = restoreSearch });
        }
    }
}
