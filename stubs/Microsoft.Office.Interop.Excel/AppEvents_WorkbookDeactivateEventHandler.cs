// Stand-in for Excel's AppEvents_WorkbookDeactivateEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of Excel's WorkbookDeactivate event; <paramref name="Wb"/> is the deactivated workbook.
    /// </summary>
    public delegate void AppEvents_WorkbookDeactivateEventHandler(Workbook Wb);
}
