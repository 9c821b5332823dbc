using System.Collections.Generic;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Localization;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    class Exclusive
    {
        static int counter = 0;
        /// <summary>
        /// Pairs are recorded here each time exlusive compares two separate instances.
        /// </summary>
        static List<Exclusive> excludes = new List<Exclusive>();
        int id;
        string name;
        public Exclusive(string name)
        {
            // "GOMPLAYER" is stored as "VLC", so it follows the same exclusion rules.
            if (name != "GOMPLAYER")
            {
                this.name = name;
            }
            else
            {
                this.name = "VLC";
            }
            // Ids are taken from a shared counter, so two separate instances never share an id.
            this.id = counter++;
        }
        public bool exlusive(Exclusive other)
        {
            // Returns true only for a pair that crosses the two groups, SUPERSOFTWARE/VLC against
            // GOOGLEPLAY/OPERA, and only for two separate instances. The finally block still
            // records the pair on every return.
            if (this.id != other.id)
            {
                try
                {
                    switch (this.name)
                    {
                        case "SUPERSOFTWARE":
                        case "VLC":
                            switch (other.name)
                            {
                                case "GOOGLEPLAY":
                                case "OPERA":
                                    return true;
                                default:
                                    return false;
                            }
                        case "GOOGLEPLAY":
                        case "OPERA":
                            switch (other.name)
                            {
                                case "SUPERSOFTWARE":
                                case "VLC":
                                    return true;
                                default:
                                    return false;
                            }
                        default:
                            return false;
                    }
                }
                finally
                {
                    excludes.Add(this);
                    excludes.Add(other);
                }
            }

            return false;
        }
    }
}
