/*
 * Sends HTTP requests and reports installer events to a fixed event endpoint. SendErrorEvent
 * gathers install and machine details from CommunicationUtils.DataCollector and serializes them to
 * JSON. SendReport wraps that JSON in a Data object, builds a query string with the event type,
 * product id and event version, and posts it through SendPostRequest. SendGetRequest uses BuildUri
 * to append query parameters and lets exceptions reach its caller. The POST helpers catch
 * exceptions and return null instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using WebCompanionInstaller.Events;

namespace WebCompanionInstaller.Utils
{
    public static class RestUtils
    {
        private const string AuthenticationToken = "YOUR_AUTH_TOKEN";
        private const string EventUrl = "https://flow.events.example/v1/event-stat";

        public static string SendGetRequest(string url, IList<KeyValuePair<string, string>> parameters = null)
        {
            var uri = BuildUri(url, parameters);
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "GET";

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                string data = string.Empty;
                // Any status other than 200 that reaches this point becomes an
                // ApplicationException. A null response stream yields an empty string rather than
                // an error.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    var errorMessage = string.Format("Request failed. Received HTTP {0}", response.StatusCode);
                    throw new ApplicationException(errorMessage);
                }

                using (Stream stream = response.GetResponseStream())
                {
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            data = reader.ReadToEnd();
                        }
                    }
                }
                return data;
            }
        }

        private static Uri BuildUri(string url, IList<KeyValuePair<string, string>> parameters = null)
        {
            var stringBuilder = new StringBuilder(url);
            if (parameters != null)
            {
                stringBuilder.Append("?");
                // Tracks whether a separator is needed, so "&" goes between pairs but never before
                // the first one.
                var subsequentParam = false;
                foreach (var parameter in parameters)
                {
                    if (subsequentParam)
                    {
                        stringBuilder.Append("&");
                    }
                    else
                    {
                        subsequentParam = true;
                    }
                    stringBuilder.AppendFormat("{0}={1}", parameter.Key, parameter.Value);
                }
            }
            return new Uri(stringBuilder.ToString());
        }

        public static string SendPostRequest(string url, string body)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // JSON is sent as UTF-8, so non-ASCII text arrives intact.
                var byteBody = Encoding.UTF8.GetBytes(body);

                request.Method = "POST";
                request.ContentType = "application/json";
                // ContentLength is the UTF-8 byte count, not the character count. For example, "é"
                // is one character but two bytes.
                request.ContentLength = byteBody.Length;
                // A null proxy sends the request directly, bypassing any system proxy setting.
                request.Proxy = null;

                using (Stream dataStream = request.GetRequestStream())
                {
                    dataStream.Write(byteBody, 0, byteBody.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    // Only a 200 returns the body. Any other status that reaches here is traced,
                    // and the method falls through to return null.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var stream = response.GetResponseStream();
                        if (stream != null)
                            return new StreamReader(stream).ReadToEnd();
                    }
                    else
                    {
                        Trace.WriteLine("response status code :" + response.StatusCode);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to report progress in SendPostRequest: {0}", ex));
            }


            return null;
        }

        public static string SendPostRequestWithAuthentication(string url, string body)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + AuthenticationToken;

                // StreamWriter writes UTF-8 by default, matching the declared charset. Disposing
                // it closes the request stream, which has to happen before GetResponse is called.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(body);
                }

                // Unlike SendPostRequest, no status code is checked here, so any readable body is
                // returned.
                using (var httpResponse = request.GetResponse())
                {
                    var stream = httpResponse.GetResponseStream();
                    if (stream != null)
                        return new StreamReader(stream).ReadToEnd();
                }
            }
            catch (System.Exception e)
            {
                // Failures here go to the console rather than to Trace.
                Console.WriteLine(e);
            }
            return null;
        }

        public static void SendReport(string progRequest, string type)
        {
            string url = string.Empty;
            string body = string.Empty;
            try
            {
                const string productId = "wc";
                // type is inserted unescaped. Example: type "Error" gives
                // "...event-stat?Type=Error&ProductID=wc&EventVersion=" followed by
                // EventService.EventVersion.
                url = string.Format("{0}?Type={1}&ProductID={2}&EventVersion={3}", EventUrl, type, productId, EventService.EventVersion);
                //the request must be json format.
                body = string.Format("{{\"Data\": {0}}}", progRequest);

                // progRequest is embedded unquoted, so it must already be valid JSON. The doubled
                // braces are literal braces, so {"a":1} becomes {"Data": {"a":1}}. The response is
                // discarded.
                SendPostRequest(url, body);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to report progress in SendReport: {0}", ex));
            }
        }


        internal static void SendErrorEvent(string type, string message)
        {
            try
            {
                var dataCollector = CommunicationUtils.DataCollector;
                // The property names of this anonymous object become the JSON keys as written.
                // Language comes from the installed OS UI culture, not the thread's current
                // culture.
                var newReq = new
                {
                    Campaign = dataCollector.Campaign,
                    InstallID = dataCollector.InstallId,
                    Language = System.Globalization.CultureInfo.InstalledUICulture.TwoLetterISOLanguageName,
                    MID = dataCollector.MachineId,
                    Partner = dataCollector.Partner,
                    Platform = InstallUtils.GetOSVersion(),
                    Version = dataCollector.Version,
                    Message = message,
                };
                string progRequest = Newtonsoft.Json.JsonConvert.SerializeObject(newReq);
                // The type argument ends up as the Type query value in the event URL.
                SendReport(progRequest, type);
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(string.Format("Failed to report progress in SendErrorEvent: {0}", ex));
            }

        }
    }
}
