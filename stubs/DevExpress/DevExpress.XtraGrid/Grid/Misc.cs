// Stands in for the DevExpress grid: localized menu item identifiers and namespaces the code imports.
namespace DevExpress.XtraGrid.Localization
{
    /// <summary>Identifiers of the grid's built-in menu items.</summary>
    public enum GridStringId { MenuColumnBestFit, MenuColumnBestFitAllColumns }
}

namespace DevExpress.XtraGrid.Controls
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}

namespace DevExpress.Utils.Serializing
{
    /// <summary>Holds the namespace the code imports.</summary>
    internal static class NamespaceHolder
    {
    }
}
