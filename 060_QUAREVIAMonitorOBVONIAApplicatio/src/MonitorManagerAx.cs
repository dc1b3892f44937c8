#pragma warning disable 1591

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using QUAREVIA.Framework.Core.Chrono;
    using QUAREVIA.Framework.Interop.ComponentsContract;
    using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
    using System.Runtime.InteropServices;

    /// <summary>Manager of the preloading phase of Monitor Ax Controls.</summary>
    [ComVisible(true)]
    [ComponentVersion("1.0")]
    public sealed class MonitorManagerAx : IPreloadManagerAx
    {
        /// <summary>
        /// The host calls this during preloading so the static setup of TimeUtility runs here
        /// rather than on the first timestamp a control asks for; the returned value is discarded.
        /// </summary>
        void IPreloadManagerAx.Preload()
        {
            // call any method to load and initialize the main entry point for QUAREVIA.Framework.Core.Chrono.TimeUtility
            TimeUtility.GetCurrentTimestamp();
        }
    }
}
