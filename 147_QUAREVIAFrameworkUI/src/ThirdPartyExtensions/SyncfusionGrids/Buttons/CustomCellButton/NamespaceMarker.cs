namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Buttons.CustomCellButton
{
    /// <summary>
    /// Holds nothing. 101's RFQ list imports this namespace though it uses no type of it; this marker
    /// keeps the namespace declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
