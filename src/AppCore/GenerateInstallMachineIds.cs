using System;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// Keeps the machine id, and makes a new install id for each install.
    /// </summary>
    class GenerateInstallMachineIds : InstallationStep
    {
        public GenerateInstallMachineIds(string[] args)
        {
        }

        public override void Perform()
        {
            string machineId = InstallUtils.GetWcRegistryValue("MachineId");
            string installId = InstallUtils.GetWcRegistryValue("InstallId");
            // The machine id survives reinstalls; only a missing or empty one is replaced.
            if (string.IsNullOrEmpty(machineId))
            {
                machineId = Guid.NewGuid().ToString();
            }
            // The Install scenario always gets a fresh install id, while other scenarios keep the
            // stored one.
            if (string.IsNullOrEmpty(installId) || CommunicationUtils.CurrentScenario == CommunicationUtils.Scenarion.Install)
            {
                installId = Guid.NewGuid().ToString();
            }
            // Written back before the collector is filled, so later runs and reports see the same
            // ids.
            InstallUtils.SetWcRegistryValue("MachineId", machineId);
            InstallUtils.SetWcRegistryValue("InstallId", installId);
            CommunicationUtils.DataCollector.MachineId = machineId;
            CommunicationUtils.DataCollector.InstallId = installId;
        }
    }
}
