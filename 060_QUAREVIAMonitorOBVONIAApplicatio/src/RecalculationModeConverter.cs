/*
 * Maps a RecalculationInfoAx to a RecalculationMode by switching on its Mode. Only the
 * EveryNSeconds case reads TimeInterval, which becomes the period. Any mode outside the three
 * listed cases becomes NoUpdates.
 */
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    using QUAREVIA.Framework.Domain.Data.TimeSeries;
    using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;

    /// <summary>Helper class to convert from RecalculationInfoAx to RecalculationMode.</summary>
    internal static class RecalculationModeConverter
    {
        /// <summary>
        /// Converts from RecalculationInfoAx to RecalculationMode.
        /// </summary>
        /// <param name="recalcInfo">Recalculation information.</param>
        /// <returns>Converted recalculation mode.</returns>
        public static RecalculationMode ConvertToRecalculationMode(RecalculationInfoAx recalcInfo)
        {
            switch (recalcInfo.Mode)
            {
                case RecalculationModeAx.OnEveryTick: return RecalculationMode.EveryTick();
                case RecalculationModeAx.AtEndOfBar: return RecalculationMode.EndOfBar();
                // TimeInterval is cast to uint, so 30 gives a period of 30 and combines with
                // end-of-bar updates.
                case RecalculationModeAx.EveryNSeconds: return RecalculationMode.EndOfBarAndPeriod((uint)recalcInfo.TimeInterval);
                // Unlisted modes disable updates instead of throwing.
                default: return RecalculationMode.NoUpdates();
            }
        }
    }
}
