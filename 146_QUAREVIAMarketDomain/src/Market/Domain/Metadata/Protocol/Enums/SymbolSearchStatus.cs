namespace QUAREVIA.Market.Domain.Metadata.Protocol.Enums
{
    /// <summary>
    /// Outcome of a symbol search.
    /// </summary>
    public enum SymbolSearchStatus
    {
        /// <summary>All matching symbols are returned.</summary>
        Success = 0,
        /// <summary>More symbols match than are returned.</summary>
        MoreData,
        /// <summary>Too many symbols match; the search must be narrowed.</summary>
        Overflow,
        /// <summary>The server failed.</summary>
        ErrorInternal,
        /// <summary>The search is not valid; the message says why.</summary>
        ErrorUser,
        /// <summary>The database timed out.</summary>
        ErrorDbTimeout,
    }
}
