using WebCompanionInstaller.Events;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Sends an install state event named after the trigger, with the ids and version.
    /// </summary>
    class ReportCompleteStep : InstallationStep
    {
        public enum InstallStatus
        {
            Complete
        }

        public enum Trigger
        {
            Update
        }

        readonly InstallStatus status;
        readonly Trigger trigger;
        readonly string owner;

        public ReportCompleteStep(InstallStatus status, Trigger trigger, string owner)
        {
            this.status = status;
            this.trigger = trigger;
            this.owner = owner;
        }

        public override void Perform()
        {
            var data = CommunicationUtils.DataCollector;
            // Enum names are sent as text, so renaming a member changes the event name or the
            // Status value.
            EventService.Instance.SendInstallStateEvent(trigger.ToString(), new
            {
                Status = status.ToString(),
                Owner = owner,
                MID = data.MachineId,
                InstallID = data.InstallId,
                Version = data.Version
            });
        }
    }
}
