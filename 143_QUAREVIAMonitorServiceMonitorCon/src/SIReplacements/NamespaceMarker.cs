namespace QUAREVIA.Monitor.Service.MonitorController.SIReplacements
{
    /// <summary>
    /// Holds nothing. Files import this namespace though it has no types; a namespace exists only
    /// when a type is declared in it, so this marker keeps it declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
