/*
 * Describes one build or launch report as a plain data object for JSON serialization. The
 * JsonProperty attributes fix the wire names, and properties without one keep their C# name when
 * Json.NET writes them. The default constructor stamps a fixed launch type and GUID. The
 * parameterized constructor chains to it, then copies its arguments, writing some of them into two
 * properties each.
 */
using Newtonsoft.Json;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.Win32;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Localization;
using WebCompanionInstaller.Utils;
using WebCompanionInstaller.Properties;

namespace WebCompanionInstaller.Events
{
    public class BuildInfo
    {
        /// <summary>
        /// Has no JsonProperty attribute, so it is written under the name GUID; the same holds for
        /// LaunchMode, BuildNumber2 and CampaignName.
        /// </summary>
        public string GUID { get; set; }

        [JsonProperty("LaunchType")]
        public string LaunchType { get; set; }

        [JsonProperty("buildversion")]
        public string BuildVersionNumber { get; set; }

        [JsonProperty("buildnumber")]
        public string BuildNumber { get; set; }

        [JsonProperty("machineid")]
        public string MachineID { get; set; }

        [JsonProperty("useridmac")]
        public string UserIdMac { get; set; }

        [JsonProperty("installsource")]
        public string InstallSource { get; set; }

        [JsonProperty("installid")]
        public string InstallId { get; set; }

        [JsonProperty("allowed2ctc")]
        public string Allowed2CTC { get; set; }

        [JsonProperty("inclusion")]
        public string Inclusion { get; set; }

        [JsonProperty("suite_is_active")]
        public string SuiteIsActive { get; set; }

        [JsonProperty("se_state_before_change")]
        public string SeStateBeforeChange { get; set; }

        [JsonProperty("search")]
        public string Search { get; set; }

        [JsonProperty("search_after_change")]
        public string SearchAfterChange { get; set; }

        [JsonProperty("hp_state_before_change")]
        public string HpStateBeforeChange { get; set; }

        [JsonProperty("homepage")]
        public string Homepage { get; set; }

        [JsonProperty("homepage_after_change")]
        public string HomepageAfreChange { get; set; }

        [JsonProperty("filename")]
        public string FileName { get; set; }

        [JsonProperty("usage_config")]
        public string UsageConfig { get; set; }

        [JsonProperty("quote_source")]
        public string QuoteSourse { get; set; }

        /// <summary>
        /// PartnerCode, UserGroup and CampaignName are set by neither constructor and stay null
        /// until a caller assigns them.
        /// </summary>
        [JsonProperty("partnercode")]
        public string PartnerCode { get; set; }

        [JsonProperty("usergroup")]
        public string UserGroup { get; set; }

        public string LaunchMode { get; set; }

        public string BuildNumber2 { get; set; }

        [JsonProperty("launch_mode")]
        public string LaunchMode2 { get; set; }

        public string CampaignName { get; set; }

        public BuildInfo()
        {
            // These two defaults hold for every instance, because the parameterized constructor
            // runs this one first through its this() chain.
            LaunchType = "build";

            GUID = "F3D1822C-6B5B-11D4-B74F-00C04FC10A76";
        }

        public BuildInfo(string buildVersionNumber, string buildNumber, string machineId, string installSource, string installId, string allowed2Ctc, string inclusion, string search, string searchAfterChange, string searchStateBeforeChange, string homepage, string homepageAfterChange, string homepageStateBeforeChange, string fileName, string usageConfig, string quoteSource, string launchMode)
            : this()
        {
            BuildVersionNumber = buildVersionNumber;
            BuildNumber = buildNumber;
            // The build number is sent twice, under buildnumber and BuildNumber2, and the machine
            // id likewise under machineid and useridmac.
            BuildNumber2 = buildNumber;
            MachineID = machineId;
            UserIdMac = machineId;
            InstallSource = installSource;
            InstallId = installId;
            Allowed2CTC = allowed2Ctc;
            Inclusion = inclusion;
            Search = search;
            SearchAfterChange = searchAfterChange;
            SeStateBeforeChange = searchStateBeforeChange;
            Homepage = homepage;
            HomepageAfreChange = homepageAfterChange;
            HpStateBeforeChange = homepageStateBeforeChange;
            FileName = fileName;
            UsageConfig = usageConfig;
            LaunchMode = launchMode;
            // The launch mode is duplicated too: LaunchMode goes out under its own name and
            // LaunchMode2 under launch_mode.
            LaunchMode2 = launchMode;
            QuoteSourse = quoteSource;
            // Read once here, so the report carries the suite state at construction time as its
            // ToString text.
            SuiteIsActive = Installer.SuiteState.ToString();
        }
    }
}
