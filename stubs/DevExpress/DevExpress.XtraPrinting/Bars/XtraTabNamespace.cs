// Stands in for the DevExpress library: the tab control namespace the code imports without using a type of it.
namespace DevExpress.XtraTab
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
