// Stand-in for Excel's DocEvents_SelectionChangeEventHandler interop delegate (Microsoft.Office.Interop.Excel).
// Excel is a host program: only Excel raises the event.
namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Handler of a worksheet's SelectionChange event; <paramref name="Target"/> is the range concerned.
    /// </summary>
    public delegate void DocEvents_SelectionChangeEventHandler(Range Target);
}
