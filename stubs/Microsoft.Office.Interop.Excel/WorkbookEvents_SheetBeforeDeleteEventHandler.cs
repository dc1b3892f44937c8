// Stand-in for Excel's WorkbookEvents_SheetBeforeDeleteEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's SheetBeforeDelete event; <paramref name="Sh"/> is the sheet about to be deleted.
    /// </summary>
    public delegate void WorkbookEvents_SheetBeforeDeleteEventHandler(object Sh);
}
