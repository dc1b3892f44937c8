/*
 * Holds a recalculation mode and its time interval, as returned by the host callback.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
    [ComVisible(true)]
    public struct RecalculationInfoAx
    {
        public readonly RecalculationModeAx Mode;
        public readonly int TimeInterval;
    }
}
