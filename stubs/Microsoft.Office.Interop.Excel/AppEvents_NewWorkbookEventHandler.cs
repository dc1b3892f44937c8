// Stand-in for Excel's AppEvents_NewWorkbookEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of Excel's NewWorkbook event; <paramref name="Wb"/> is the new workbook.
    /// </summary>
    public delegate void AppEvents_NewWorkbookEventHandler(Workbook Wb);
}
