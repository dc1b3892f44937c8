namespace QUAREVIA.Framework.Service.CdpClientContract.Datasources
{
    /// <summary>
    /// Holds nothing. CdpQueryUtility imports this namespace though its types now live in
    /// QUAREVIA.Framework.Domain.Data.TimeSeries; a namespace exists in another assembly only when a
    /// type is declared in it, so this marker keeps it declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
