namespace QUAREVIA.Framework.Core.Utility.SafeEvents
{
    /// <summary>
    /// Holds nothing. SoapLoginModule imports this namespace though no type of it is used; a namespace exists
    /// only when a type is declared in it, so this marker keeps it declared.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
