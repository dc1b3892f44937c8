// Stand-in for the Updater Application Block's IActivationProcessor
// (Microsoft.ApplicationBlocks.Updater): a step that applies a downloaded update.

using Microsoft.ApplicationBlocks.Updater.Configuration;

namespace Microsoft.ApplicationBlocks.Updater
{
    /// <summary>
    /// An activation step. The updater creates one per step of a manifest, calls Init on all,
    /// then PrepareExecution on all, then Execute on all; if any of these fails it calls OnError
    /// on each.
    /// </summary>
    public interface IActivationProcessor
    {
        /// <summary>
        /// Reads the step's settings.
        /// </summary>
        void Init(ActivationProcessorProviderData data, UpdaterTask task);

        /// <summary>
        /// Prepares the step.
        /// </summary>
        void PrepareExecution();

        /// <summary>
        /// Runs the step.
        /// </summary>
        void Execute();

        /// <summary>
        /// Undoes what can be undone after a failed activation.
        /// </summary>
        void OnError();
    }
}
