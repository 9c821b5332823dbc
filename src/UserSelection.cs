/*
 * Holds the user's homepage and search choices plus the restore flags. The constructor applies the
 * defaults and logs the starting selection through ToString.
 */
using System.Collections.Generic;
using System.Diagnostics;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.UI;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller
{
    public partial class UserSelection
    {
        #region Init

        public UserSelection()
        {
            // The two fixed search entries are added only in silent mode with a matching language.
            // Each instance has its own list, so repeated construction never accumulates
            // duplicates.
            if (IsChineseLanguage)
            {
                foreach (string str in ChineseDefaultSearches)
                {
                    ChineseAvailableSearches.Add(str);
                }
            }

            // DefaultHomepage is null, so Homepage starts out null until a caller sets it.
            Homepage = DefaultHomepage;
            Search = DefaultSearch;

            Trace.WriteLine(ToString());
            Trace.Flush();
        }
        #endregion

        #region Fields
        public string Homepage { get; set; }
        public string Search { get; set; }
        /// <summary>
        /// Both restore flags start false; the uninstall procedure reports them as the restore
        /// choices.
        /// </summary>
        public bool RestoreHomepage { get; set; }
        public bool RestoreSearch { get; set; }
        public string DefaultSearchRegistry { get; set; }
        public List<string> ChineseAvailableSearches = new List<string>();
        #endregion

        #region Const
        private const string DefaultSearch = WCInstaller.Search.YAHOO;
        const string DefaultSearchChinese = WCInstaller.Search.BING;
        private const string DefaultHomepage = null;
        static readonly string[] ChineseDefaultSearches = { WCInstaller.Search.BING, WCInstaller.Search.Q1 };
        #endregion

        #region Properties
        private bool IsChineseLanguage
        {
            get
            {
                // Compares exact strings against four language codes, so a value with a leading
                // zero or in lower case does not match.
                return (CommunicationUtils.DataCollector.DataLanguage == "3004" ||
                        CommunicationUtils.DataCollector.DataLanguage == "804" ||
                        CommunicationUtils.DataCollector.DataLanguage == "7804" ||
                        CommunicationUtils.DataCollector.DataLanguage == "C04") &&
                    (InstallationParameters.SilentMode);
            }
        }

        #endregion

        #region Methods
        public override string ToString()
        {
            return
                string.Format("Selection: Homepage({0}, {1}), Search({2}, {3})", Homepage, RestoreHomepage, Search,
                              RestoreSearch);
        }
        #endregion
    }
}
