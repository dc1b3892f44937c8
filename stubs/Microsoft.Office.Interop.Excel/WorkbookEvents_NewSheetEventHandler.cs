// Stand-in for Excel's WorkbookEvents_NewSheetEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's NewSheet event; <paramref name="Sh"/> is the new sheet.
    /// </summary>
    public delegate void WorkbookEvents_NewSheetEventHandler(object Sh);
}
