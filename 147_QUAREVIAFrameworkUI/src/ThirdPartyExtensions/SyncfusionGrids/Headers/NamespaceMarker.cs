namespace QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Headers
{
    /// <summary>
    /// Holds nothing. 132's trade list imports this namespace for the header sort-order event, which
    /// the Syncfusion grid itself declares; this marker keeps the namespace declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
