// Stands in for the DevExpress grid: a namespace the code imports without using a type of it.
namespace DevExpress.Utils.Serializing
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
