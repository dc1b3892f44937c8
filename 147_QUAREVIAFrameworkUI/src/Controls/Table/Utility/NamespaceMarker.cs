namespace QUAREVIA.Framework.UI.Controls.Table.Utility
{
    /// <summary>
    /// Holds nothing. 054's portfolio grid imports this namespace but takes nothing from it that
    /// another imported namespace does not declare; this marker keeps the namespace declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
