using WebCompanionInstaller.Events;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Reports the install result with ids, version, partner and campaign; MID and InstallID are
    /// null unless the ids were generated first.
    /// </summary>
    class ReportInstallationResultStep : InstallationStep
    {
        public enum InstallState
        {
            Ok
        }

        readonly InstallState state;

        public ReportInstallationResultStep(InstallState state)
        {
            this.state = state;
        }

        public override void Perform()
        {
            var data = CommunicationUtils.DataCollector;
            EventService.Instance.SendInstallStateEvent("Install", new
            {
                State = state.ToString(),
                MID = data.MachineId,
                InstallID = data.InstallId,
                Version = data.Version,
                Partner = data.Partner,
                Campaign = data.Campaign
            });
        }
    }
}
