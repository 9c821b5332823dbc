/*
 * Posts installer events as JSON to a fixed endpoint, choosing the staging or the production URL.
 * SendInstallStateEvent reads the staging flag from the machine registry and hands off to
 * SendReport. SendReport builds the query string, wraps the serialized payload and posts it.
 * Failures in both SendReport and the registry read are traced and swallowed, so callers get no
 * exception from reporting.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.Win32;
using Newtonsoft.Json;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Localization;
using WebCompanionInstaller.Utils;
using WebCompanionInstaller.Properties;
using System.Security.AccessControl;

namespace WebCompanionInstaller.Events
{
    public class EventService
    {
        /// <summary>
        /// Sent as the EventVersion query parameter on every report.
        /// </summary>
        internal static int EventVersion = 1;
        const string EventUrl = "http://flow.events.example/v1/event-stat-wc";
        const string StagingEventUrl = "http://staging-flow.events.example/v1/event-stat-wc";

        internal static string Company
        {
            get { return "Melraria"; }
        }

        internal static string Product
        {
            get { return "Web Companion"; }
        }

        private static EventService _instance = null;
        private static Object _sync = new Object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each creating one.
        /// </summary>
        public static EventService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sync)
                    {
                        if (_instance == null)
                            _instance = new EventService();
                    }
                }
                return _instance;
            }
        }

        public static void SendReport(string type, object progRequest, bool isstaging)
        {
            try
            {
                string productID = "wc";
                string jsonData = JsonConvert.SerializeObject(progRequest);

                string eventUrl = string.Empty;

                if (isstaging)
                {
                    // For type install and version 1, the URL ends in
                    // ?Type=install&ProductID=wc&EventVersion=1.
                    eventUrl = string.Format("{0}?Type={1}&ProductID={2}&EventVersion={3}", StagingEventUrl, type, productID, EventVersion);
                }
                else
                {
                    eventUrl = string.Format("{0}?Type={1}&ProductID={2}&EventVersion={3}", EventUrl, type, productID, EventVersion);
                }

                // The payload becomes the value of a single Data member, so an object serialized
                // as {"a":1} is sent as {"Data": {"a":1}}.
                var body = "{\"Data\": " + jsonData + "}";

                if (isstaging)
                {
                    Trace.WriteLine(string.Format("sending event on staging", isstaging));
                }

                RestUtils.SendPostRequest(eventUrl, body);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(String.Format("Failed to report progress in SendReport: {0}", ex));
                Trace.Flush();
            }
        }

        internal void SendInstallStateEvent(string type, Object data)
        {
            // Looked up on every call, so a registry change takes effect with the next event.
            bool IsStaging = GetStagingStatusFromRegistry();

            SendReport(type, data, IsStaging);
        }
        
        public static bool GetStagingStatusFromRegistry()
        {
            bool installStaging = false;

            try
            {
                string WCKey = string.Format(@"SOFTWARE\{0}\{1}", Company, Product);
                // A missing key leaves the result false. So does a value that is not text: the
                // cast throws, and the catch below falls through to the default.
                using (var subKey = Registry.LocalMachine.OpenSubKey(WCKey))
                {
                    if (subKey != null)
                    {
                        var installStagingStr = (string)subKey.GetValue("IsStaging");

                        // bool.TryParse accepts True or False in any letter case; anything else,
                        // including an absent value, returns false.
                        if (!bool.TryParse(installStagingStr, out installStaging))
                        {
                            Trace.WriteLine("invalid cast");
                            return false;
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(String.Format("Failed to get staging state from registry: {0}", ex));
            }

            return installStaging;
        }
    }
}
