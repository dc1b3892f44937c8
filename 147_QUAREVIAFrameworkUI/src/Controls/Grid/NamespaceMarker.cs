namespace QUAREVIA.Framework.UI.Controls.Grid
{
    /// <summary>
    /// Holds nothing. Files import this namespace (043's message center form) though it has no
    /// types yet; a namespace exists in another assembly only when a type is declared in it, so
    /// this marker keeps it declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
