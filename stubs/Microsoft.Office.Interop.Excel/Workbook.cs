// Stand-in for Excel's Workbook interop interface (Microsoft.Office.Interop.Excel). Excel is a host
// program: only Excel implements this.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// An open workbook.
    /// </summary>
    public interface Workbook
    {
        /// <summary>The workbook's name.</summary>
        string Name { get; }

        /// <summary>The workbook's worksheets.</summary>
        Sheets Worksheets { get; }

        /// <summary>The active sheet, usually a <see cref="Worksheet"/>; null when none is active.</summary>
        dynamic ActiveSheet { get; }
        /// <summary>Raised when a sheet is added to the workbook.</summary>
        event WorkbookEvents_NewSheetEventHandler NewSheet;
        /// <summary>Raised before a sheet of the workbook is deleted.</summary>
        event WorkbookEvents_SheetBeforeDeleteEventHandler SheetBeforeDelete;
        /// <summary>Raised when a sheet of the workbook is recalculated.</summary>
        event WorkbookEvents_SheetCalculateEventHandler SheetCalculate;
        /// <summary>Raised when a sheet of the workbook is activated.</summary>
        event WorkbookEvents_SheetActivateEventHandler SheetActivate;
        /// <summary>Raised when a sheet of the workbook is deactivated.</summary>
        event WorkbookEvents_SheetDeactivateEventHandler SheetDeactivate;
        /// <summary>Raised when the selection changes on a sheet of the workbook.</summary>
        event WorkbookEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
    }
}
