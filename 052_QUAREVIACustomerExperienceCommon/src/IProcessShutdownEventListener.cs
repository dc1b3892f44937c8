using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility.Shell;

namespace QUAREVIA.CustomerExperience.Common
{
    /// <summary>Listener interface for process shutdown active components.</summary>
    public interface IProcessShutdownEventListener
    {
        /// <summary>
        /// Receives the processes seen shutting down together as one collection.
        /// </summary>
        void NotifyAboutProcessShutdown(IEnumerable<ProcessInfo> shutdownProcesses);
    }
}
