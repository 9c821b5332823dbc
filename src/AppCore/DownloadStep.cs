using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using WebCompanionInstaller.Exception;
using WebCompanionInstaller.Properties;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Downloads the Web Companion package to folder\WebCompanion.zip.
    /// </summary>
    class DownloadStep : InstallationStep
    {
        readonly string folder;
        readonly TimeSpan timeout;
        readonly int attempts;

        /// <summary>
        /// Says whether the downloaded file is usable; a false answer fails the try.
        /// </summary>
        public Func<string, bool> Validator { get; set; }

        public DownloadStep(string folder, TimeSpan timeout, int attempts, string[] args)
        {
            this.folder = folder;
            this.timeout = timeout;
            this.attempts = attempts;
        }

        public override void Perform()
        {
            string path = Path.Combine(folder, "WebCompanion.zip");
            System.Exception lastError = null;
            // A validator rejection counts as a failed attempt, like an exception, and the last
            // error becomes the inner exception.
            for (int attempt = 1; attempt <= attempts; attempt++)
            {
                try
                {
                    Download(Settings.Default.DownloadUrl, path);
                    if (Validator == null || Validator(path))
                    {
                        return;
                    }
                    lastError = new InvalidDataException("The downloaded file is not valid");
                }
                catch (System.Exception ex)
                {
                    lastError = ex;
                }
                Trace.WriteLine(string.Format("Download attempt {0} failed: {1}", attempt, lastError.Message));
            }
            throw new InstallationException("Download failed: " + lastError.Message, lastError);
        }

        void Download(string url, string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Timeout bounds getting the response and ReadWriteTimeout bounds each read, so 30
            // seconds gives 30000 ms for each, not for the whole download.
            request.Timeout = (int)timeout.TotalMilliseconds;
            request.ReadWriteTimeout = (int)timeout.TotalMilliseconds;
            // File.Create truncates whatever an earlier failed attempt left at the same path.
            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var file = File.Create(path))
            {
                stream.CopyTo(file);
            }
        }
    }
}
