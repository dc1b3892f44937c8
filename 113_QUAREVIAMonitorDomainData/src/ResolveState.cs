namespace QUAREVIA.Monitor.Domain.Data
{
    /// <summary>
    /// NotStarted is 0, the state before any resolution begins.
    /// </summary>
    public enum ResolveState
    {
        NotStarted,
        InProgress,
        Resolved,
        Unresolved,
        Unresolvable,
        /// <summary>Used by 054's GridPainterMonitorBase, which draws a symbol without security definition in italic.</summary>
        NoSecDef = 5,
        /// <summary>Used by 054's GridControl and menu manager for a symbol that failed to resolve.</summary>
        NotFound = Unresolved,
        /// <summary>Used by 054's ClipboardUtility for a symbol still resolving.</summary>
        Resolving = InProgress
    }
}
