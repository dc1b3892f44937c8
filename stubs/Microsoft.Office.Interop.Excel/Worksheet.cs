// Stand-in for Excel's Worksheet interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A worksheet.
    /// </summary>
    public interface Worksheet
    {
        /// <summary>The sheet's name.</summary>
        string Name { get; }

        /// <summary>Excel.</summary>
        Application Application { get; }

        /// <summary>All cells of the sheet; indexed by row and column, one cell.</summary>
        Range Cells { get; }

        /// <summary>
        /// The sheet's cells; indexed by an address, or by two cells, the range named or spanned.
        /// (Excel's Range is a property with parameters, which C# declares as an indexer of the
        /// returned object.)
        /// </summary>
        Range Range { get; }
        /// <summary>Raised when cells of the sheet are changed by the user or a link; Target is the changed range.</summary>
        event DocEvents_ChangeEventHandler Change;
        /// <summary>Raised when the selection on the sheet changes; Target is the new selection.</summary>
        event DocEvents_SelectionChangeEventHandler SelectionChange;
    }
}
