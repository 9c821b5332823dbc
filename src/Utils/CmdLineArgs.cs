/*
 * Reads command-line switches into a name-to-value dictionary and also keeps a shared set of named
 * string settings. The array constructor treats an argument that starts with - or / as a switch,
 * and any other argument as the value of the switch before it. The dictionary constructor stores
 * the given map, and six named properties read and write straight through to it. Instance lazily
 * creates a shared object whose map holds every key those properties need.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WebCompanionInstaller.Configuration;
using WebCompanionInstaller.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;

namespace WebCompanionInstaller.Utils
{
    /// <summary>
    /// Provides access to command line arguments
    /// </summary>
    partial class CmdLineArgs
    {
        Dictionary<string, string> _args = new Dictionary<string, string>();
        public CmdLineArgs(string[] args)
        {
            foreach (var argWithPath in args)
            {
                // Path.GetFileName keeps only what follows the last slash or backslash, so /silent
                // and -silent both become silent. Names are lowercased, and a repeated switch
                // resets its value to empty.
                if (argWithPath.StartsWith("-") || argWithPath.StartsWith("/"))
                {
                    var argName = Path.GetFileName(argWithPath).TrimStart('-', '/').ToLower();
                    _args[argName] = "";
                }
                else if (_args.Count > 0)
                {
                    // A bare value is stored under the entry at the end of the dictionary's
                    // enumeration, and one seen before any switch is dropped. For -geo abc the map
                    // holds geo mapped to abc, with the value's case kept.
                    var lastArg = _args.ElementAt(_args.Count - 1);

                    var argName = lastArg.Key;
                    var argVal = Path.GetFileName(argWithPath).TrimStart('-', '/');
                    _args[argName] = argVal;
                }
            }

            foreach (var arg in _args)
            {
                Trace.WriteLine(String.Format("arg: {0}, val: {1}", arg.Key, arg.Value));
            }
        }

        /// <summary>
        /// Callers must pass lower-case names, because stored keys are lowercased.
        /// </summary>
        public bool CheckArg(string argName)
        {
            return _args.ContainsKey(argName);
        }

        public string GetArgValue(string argName)
        {
            // Throws KeyNotFoundException for a switch that was not given, so the install
            // procedure checks with CheckArg first.
            return _args[argName];
        }

        /// <summary>
        /// Parses cmd line argument as int or returns 0 if fails.
        /// </summary>
        /// <param name="argName"></param>
        /// <returns></returns>
        public int GetIntArgValue(string argName)
        {
            return GetIntArgValue(argName, 0);
        }

        public int GetIntArgValue(string argName, int defaultValue)
        {
            int val;
            // defaultValue is returned when the value is not a number. An absent key throws.
            return Int32.TryParse(_args[argName], out val) ? val : defaultValue;
        }

        /////////////////////////////////////////////
        // New Args

        Dictionary<string, string> data;
        System.Collections.Specialized.NameValueCollection _argsDB = new System.Collections.Specialized.NameValueCollection();
        public Dictionary<string, string> _args1 = new Dictionary<string, string>();

        /// <summary>
        /// All six keys must be present: each read here throws KeyNotFoundException if its key is
        /// absent, and each assignment writes the value back to the same key.
        /// </summary>
        public CmdLineArgs(Dictionary<string, string> parameters)
        {
            data = parameters;
            com = data["com"];
            geo = data["geo"];
            group = data["group"];
            search = data["search"];
            version = data["version"];
            lang = data["lang"];
        }

        /// <summary>
        /// Null until Instance is first read; the setter can replace it, and the next read returns
        /// the new object.
        /// </summary>
        static CmdLineArgs instance;

        public static CmdLineArgs Instance
        {
            get
            {
                if (instance == null)
                {
                    // Every key starts as an empty string, so the constructor's six reads succeed.
                    instance = new CmdLineArgs(new Dictionary<string, string>()
                                               {
                                                   {"com", ""},
                                                   {"geo", ""},
                                                   {"group", ""},
                                                   {"search", ""},
                                                   {"version", ""},
                                                   {"lang", ""},
                                                   {"ba", ""},
                                               });
                }
                return instance;
            }
            set { instance = value; }
        }

        /// <summary>
        /// Each property indexes the stored map directly, so a change made here is seen by anyone
        /// holding the same dictionary.
        /// </summary>
        public string com
        {
            get
            {
                return data["com"];
            }
            set
            {
                data["com"] = value;
            }
        }

        public string geo
        {
            get
            {
                return data["geo"];
            }
            set
            {
                data["geo"] = value;
            }
        }

        public string group
        {
            get
            {
                return data["group"];
            }
            set
            {
                data["group"] = value;
            }
        }

        public string search
        {
            get
            {
                return data["search"];
            }
            set
            {
                data["search"] = value;
            }
        }

        public string version
        {
            get
            {
                return data["version"];
            }
            set
            {
                data["version"] = value;
            }
        }

        public string lang
        {
            get
            {
                return data["lang"];
            }
            set
            {
                data["lang"] = value;
            }
        }
    }
}
