/*
 * Carries the two installation-failed email strings as plain settable properties with no logic.
 */
using Newtonsoft.Json;
using System.Net.Mail;
using WebCompanionInstaller.AppCore;
using WebCompanionInstaller.Utils;
using WebCompanionInstaller.Events;

namespace WebCompanionInstaller.Data
{
    class Email
    {
        public string InstallationFailedEmailIrts { get; set; }
        public string InstallationFailedEmailPmas { get; set; }
    }
}
