namespace QUAREVIA.Metadata.Domain.Metadata
{
    /// <summary>
    /// What a request to the auto-add metadata server asks it to do.
    /// </summary>
    public enum MessageType : byte
    {
        /// <summary>Save the metadata in the request.</summary>
        SaveMetaData = 0,
    }
}
