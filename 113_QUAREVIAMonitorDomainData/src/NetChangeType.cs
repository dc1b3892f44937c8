namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// Values are explicit. None, at 0, is the default and is kept apart from Flat.
    /// </summary>
    public enum NetChangeType
    {
        None = 0,
        Flat = 1,
        Negative = 2,
        Positive = 3,
        /// <summary>Used by 054's preview sample price hint.</summary>
        LimitUp = 4
    }
}
