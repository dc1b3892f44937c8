namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// None is 0, so an unset field means no high/low mode.
    /// </summary>
    public enum HighLowMode
    {
        None,
        Day,
        Session,
        Current,
        /// <summary>No high/low shown; 060's MonitorsSharedPreferences.</summary>
        Hidden = None,
        /// <summary>High/low shown, no mode chosen; 060's MonitorsSharedPreferences default.</summary>
        Visible
    }
}
