// Stand-in for Excel's Sheets interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The sheets of a workbook; enumerating it gives each sheet.
    /// </summary>
    public interface Sheets : IEnumerable
    {
        /// <summary>The number of sheets.</summary>
        int Count { get; }
    }
}
