// Stand-in for Excel's AppEvents_WorkbookOpenEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of Excel's WorkbookOpen event; <paramref name="Wb"/> is the opened workbook.
    /// </summary>
    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);
}
