namespace QUAREVIA
{
    /// <summary>
    /// The time zone code of CQGCELConfiguration.TimeZoneCode. No file names a member of it, so
    /// none is declared.
    /// </summary>
    public enum eTimeZone : int
    {
    }
}
