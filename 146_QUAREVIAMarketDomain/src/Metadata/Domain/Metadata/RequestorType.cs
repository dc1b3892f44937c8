namespace QUAREVIA.Metadata.Domain.Metadata
{
    /// <summary>
    /// The kind of system that sends requests to the auto-add metadata server. The codes are
    /// passed on by number, so no names are declared here.
    /// </summary>
    public enum RequestorType : byte
    {
    }
}
