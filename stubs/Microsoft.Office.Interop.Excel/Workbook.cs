// Stand-in for Excel's Workbook interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// An open workbook.
    /// </summary>
    public interface Workbook
    {
        /// <summary>The workbook's name.</summary>
        string Name { get; }

        /// <summary>The workbook's worksheets.</summary>
        Sheets Worksheets { get; }

        /// <summary>The active sheet, usually a <see cref="Worksheet"/>; null when none is active.</summary>
        dynamic ActiveSheet { get; }
    }
}
