namespace WebCompanionInstaller
{
    static class WCInstaller
    {
        /// <summary>
        /// Search providers a selection can name.
        /// </summary>
        internal static class Search
        {
            internal const string YAHOO = "yahoo";
            internal const string BING = "bing";
            internal const string Q1 = "q1";
        }
    }
}
