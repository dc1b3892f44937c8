namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// None is 0, so an unset field means no compression.
    /// </summary>
    public enum DomCompressionMode
    {
        None,
        Compressed,
        /// <summary>Compression off; named so by 143's DomCompressionModeManager.</summary>
        Disabled = None,
        /// <summary>Compression on; named so by 143's DomCompressionModeManager.</summary>
        Enabled = Compressed,
        /// <summary>The symbol's DOM can't be compressed; used by 143's PortfolioMonitorDataSource.</summary>
        Unsupported,
        /// <summary>Used by 054's GridControl, which gives it the compressed DOM colour.</summary>
        Detailed = Compressed
    }
}
