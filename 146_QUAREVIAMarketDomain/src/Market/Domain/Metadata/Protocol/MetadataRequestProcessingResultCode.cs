namespace QUAREVIA.Market.Domain.Metadata.Protocol
{
    /// <summary>
    /// Outcome of a metadata request on the server.
    /// </summary>
    public enum MetadataRequestProcessingResultCode : byte
    {
        /// <summary>The request was processed.</summary>
        Success = 0,
    }
}
