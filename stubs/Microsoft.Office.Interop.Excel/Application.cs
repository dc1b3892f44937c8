// Stand-in for Excel's Application interop interface (Microsoft.Office.Interop.Excel). Excel is a
// host program: only Excel implements this, and it hands the object to an add-in.

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// The running Excel.
    /// </summary>
    public interface Application
    {
        /// <summary>Excel itself.</summary>
        Application Application { get; }

        /// <summary>The open workbooks.</summary>
        Workbooks Workbooks { get; }

        /// <summary>The selected object of the active window, usually a range.</summary>
        dynamic Selection { get; }

        /// <summary>The active sheet's cells; indexed by an address, the range it names.</summary>
        Range Range { get; }

        /// <summary>The decimal separator Excel uses.</summary>
        string DecimalSeparator { get; }

        /// <summary>The thousands separator Excel uses.</summary>
        string ThousandsSeparator { get; }
        /// <summary>Raised when a workbook is opened.</summary>
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        /// <summary>Raised when a new workbook is created.</summary>
        event AppEvents_NewWorkbookEventHandler NewWorkbook;
        /// <summary>Raised after a workbook is saved.</summary>
        event AppEvents_WorkbookAfterSaveEventHandler WorkbookAfterSave;
        /// <summary>Raised when a workbook is deactivated (also as it closes).</summary>
        event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;
    }
}
