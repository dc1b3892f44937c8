// Stand-in for Excel's XlDirection interop enumeration (Microsoft.Office.Interop.Excel), with Excel's
// value.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A direction to move in from a cell.
    /// </summary>
    public enum XlDirection
    {
        /// <summary>Down.</summary>
        xlDown = -4121
    }
}
