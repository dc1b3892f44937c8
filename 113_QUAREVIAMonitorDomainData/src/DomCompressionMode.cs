namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// None is 0, so an unset field means no compression.
    /// </summary>
    public enum DomCompressionMode
    {
        None,
        Compressed
    }
}
