// Stand-in for Excel's WorkbookEvents_SheetCalculateEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a workbook's SheetCalculate event; <paramref name="Sh"/> is the recalculated sheet.
    /// </summary>
    public delegate void WorkbookEvents_SheetCalculateEventHandler(object Sh);
}
