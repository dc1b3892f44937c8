// Stand-in for Excel's WorkbookEvents_SheetActivateEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's SheetActivate event; <paramref name="Sh"/> is the activated sheet.
    /// </summary>
    public delegate void WorkbookEvents_SheetActivateEventHandler(object Sh);
}
