/*
 * Collects what the events report about a run: the UI language and assembly version are read at
 * construction, partner and campaign come from the arguments, and MachineId and InstallId stay
 * null until set.
 */
using System.Globalization;
using System.Reflection;

namespace WebCompanionInstaller.Utils
{
    /// <summary>
    /// The data that the steps and the events report about this installation.
    /// </summary>
    public class DataCollector
    {
        public DataCollector(string[] args)
        {
            var argsReader = new CmdLineArgs(args);
            // The LCID is written as uppercase hex without a prefix, so en-US (1033) gives "409".
            DataLanguage = CultureInfo.CurrentUICulture.LCID.ToString("X");
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Partner = argsReader.CheckArg("partner") ? argsReader.GetArgValue("partner") : string.Empty;
            Campaign = argsReader.CheckArg("campaign") ? argsReader.GetArgValue("campaign") : string.Empty;
        }

        public string DataLanguage { get; set; }
        public string Version { get; set; }
        public string Partner { get; set; }
        public string Campaign { get; set; }
        public string MachineId { get; set; }
        public string InstallId { get; set; }
    }
}
