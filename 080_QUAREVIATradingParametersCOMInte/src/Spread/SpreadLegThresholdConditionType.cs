namespace QUAREVIA.Trading.Parameters.COMInterop.Spread
{
    /// <summary>
    /// Exposed to COM under a fixed GUID, so clients store these integer values. Existing members
    /// must keep their numbers when conditions are added.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.GuidAttribute("04F671E1-EFB4-454D-AD02-A5E6C765B50D")]
    public enum SpreadLegThresholdConditionType
    {
        /// <summary>
        /// Leg absolute DOM volume
        /// </summary>
        DOMVolume = 0,

        /// <summary>
        /// Leg relative DOM volume
        /// </summary>
        DOMVolumeRelative = 1,

        /// <summary>
        /// DOM BBA volume ratio
        /// </summary>
        DOMBBARatio = 2
    }
}
