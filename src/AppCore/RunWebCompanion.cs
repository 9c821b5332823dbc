using System.Collections.Generic;
using System.Diagnostics;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Starts Web Companion with the given arguments, "-name" for each flag that is set and "-geo".
    /// </summary>
    class RunWebCompanion : InstallationStep
    {
        readonly string path;
        readonly string[] args;

        /// <summary>
        /// Each true flag adds "-name" after the given arguments; the tests match the resulting
        /// command line exactly.
        /// </summary>
        public bool silent, preprod, update, install, afterupdate, afterinstall, chromesearch, searchenbl, featureassistant;
        public bool AsUser;
        public bool WaitForExit = true;
        public string geo;

        public RunWebCompanion(string path, string[] args)
        {
            this.path = path;
            this.args = args;
        }

        public override void Perform()
        {
            var arguments = new List<string>(args);
            var flags = new Dictionary<string, bool>
            {
                { "silent", silent }, { "preprod", preprod }, { "update", update }, { "install", install },
                { "afterupdate", afterupdate }, { "afterinstall", afterinstall }, { "chromesearch", chromesearch },
                { "searchenbl", searchenbl }, { "featureassistant", featureassistant }
            };
            foreach (var flag in flags)
            {
                if (flag.Value)
                {
                    arguments.Add("-" + flag.Key);
                }
            }
            if (!string.IsNullOrEmpty(geo))
            {
                // Added as one element, so for geo "US" the join yields "-geo US".
                arguments.Add("-geo " + geo);
            }
            // Trim drops edge spaces that empty elements would leave in the joined line.
            string commandLine = string.Join(" ", arguments).Trim();
            Trace.WriteLine(string.Format("Running {0} {1}", path, commandLine));

            // AsUser starts it in the console user's session rather than as this process's user;
            // WaitForExit applies on both paths.
            if (AsUser)
            {
                ProcessAsUser.StartAsUser(path, commandLine, WaitForExit);
                return;
            }
            // With UseShellExecute false, path must be an executable, not a document.
            using (var process = Process.Start(new ProcessStartInfo(path, commandLine) { UseShellExecute = false }))
            {
                if (WaitForExit)
                {
                    process.WaitForExit();
                }
            }
        }
    }
}
