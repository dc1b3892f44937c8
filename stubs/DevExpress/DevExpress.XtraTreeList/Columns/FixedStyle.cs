// Stands in for the DevExpress library: whether a tree list column is fixed at a side.
namespace DevExpress.XtraTreeList.Columns
{
    /// <summary>Whether a column stays at a side when the columns scroll.</summary>
    public enum FixedStyle { None, Left, Right }
}
