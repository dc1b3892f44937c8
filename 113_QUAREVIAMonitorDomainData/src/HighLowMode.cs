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
        Current
    }
}
