/*
 * Chooses when recalculation happens: each tick, at bar end, or every N seconds.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
    [ComVisible(true)]
    public enum RecalculationModeAx
    {
        OnEveryTick,
        AtEndOfBar,
        EveryNSeconds,
    }
}
