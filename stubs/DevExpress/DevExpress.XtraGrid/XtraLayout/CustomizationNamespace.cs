// Stands in for the DevExpress layout control: a namespace the code imports without using a type of it.
namespace DevExpress.XtraLayout.Customization
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
