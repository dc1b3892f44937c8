// Stand-in for Excel's WorkbookEvents_SheetSelectionChangeEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's SheetSelectionChange event; <paramref name="Target"/> is the new selection on <paramref name="Sh"/>.
    /// </summary>
    public delegate void WorkbookEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
}
