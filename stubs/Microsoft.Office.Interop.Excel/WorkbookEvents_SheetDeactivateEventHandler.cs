// Stand-in for Excel's WorkbookEvents_SheetDeactivateEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's SheetDeactivate event; <paramref name="Sh"/> is the deactivated sheet.
    /// </summary>
    public delegate void WorkbookEvents_SheetDeactivateEventHandler(object Sh);
}
