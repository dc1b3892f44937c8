// Stand-in for Excel's Workbooks interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The open workbooks; enumerating it gives each <see cref="Workbook"/>.
    /// </summary>
    public interface Workbooks : IEnumerable
    {
    }
}
