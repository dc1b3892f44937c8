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
        Unresolvable
    }
}
