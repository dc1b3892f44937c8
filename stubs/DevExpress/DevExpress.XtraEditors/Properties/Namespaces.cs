// Stands in for the DevExpress library: namespaces the code imports without using a type of them.
namespace DevExpress.XtraEditors.Text
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.XtraEditors.Container
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
