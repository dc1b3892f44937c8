// Stand-in for Excel's AppEvents_WorkbookAfterSaveEventHandler interop delegate (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of Excel's WorkbookAfterSave event; <paramref name="Success"/> tells whether <paramref name="Wb"/> was saved.
    /// </summary>
    public delegate void AppEvents_WorkbookAfterSaveEventHandler(Workbook Wb, bool Success);
}
