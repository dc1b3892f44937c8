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
        /// <summary>No high/low shown; 060's MonitorsSharedPreferences.</summary>
        Hidden = None,
        /// <summary>High/low shown (the day's): 060's MonitorsSharedPreferences default; a mode 010's hint mapper serves.</summary>
        Visible = Day,
        /// <summary>The current day's high/low: 058's trading preferences name the day's button so.</summary>
        Current = Day
    }
}
