/*
 * Gives installation steps a default Init that advances progress with the step's message and a
 * default Report that traces the type name plus "done"; subclasses need only supply Perform.
 */
using System.Diagnostics;
using WebCompanionInstaller.Utils;

namespace WebCompanionInstaller.AppCore
{
    abstract class InstallationStep : IInstallationStep
    {
        /// <summary>
        /// The progress message; the step's type name when null.
        /// </summary>
        public string InitMessage { get; set; }

        public virtual void Init()
        {
            CommunicationUtils.IncrementProgress(InitMessage ?? GetType().Name);
        }

        public abstract void Perform();

        public virtual void Report()
        {
            Trace.WriteLine(GetType().Name + " done");
        }
    }
}
