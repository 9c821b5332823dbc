namespace WebCompanionInstaller.AppCore
{
    /// <summary>
    /// One step of a procedure: StepExecuter calls Init, Perform and Report in turn.
    /// </summary>
    interface IInstallationStep
    {
        void Init();
        void Perform();
        void Report();
    }
}
