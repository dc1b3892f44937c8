namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Utility.CellEditors.Symbol
{
    /// <summary>
    /// Holds nothing. Files import this namespace though it has no types; a namespace exists in
    /// another assembly only when a type is declared in it, so this marker keeps it declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
