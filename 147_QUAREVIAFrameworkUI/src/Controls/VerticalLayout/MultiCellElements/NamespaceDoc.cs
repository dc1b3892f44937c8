namespace QUAREVIA.Framework.UI.Controls.VerticalLayout.MultiCellElements
{
    /// <summary>
    /// Holds nothing. The files of the vertical grid import this namespace; in this build every
    /// element that covers several cells is a spanned cell of Rows.Row, so the namespace has no
    /// type, and a namespace exists in another assembly only when a type is declared in it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
