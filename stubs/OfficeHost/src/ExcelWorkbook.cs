// Stand-in for Excel itself, the Office host program the Excel2IC add-in runs in (not rebuilt): an
// open workbook of the in-memory Excel.

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace OfficeHostStandIn
{
    /// <summary>
    /// An open workbook and its worksheets; the first sheet is the active one.
    /// </summary>
    public sealed class ExcelWorkbook : Workbook, Sheets
    {
        private readonly List<ExcelWorksheet> _sheets;

        internal ExcelWorkbook(ExcelApplication application, string name, IEnumerable<string> sheetNames)
        {
            Name = name;
            _sheets = sheetNames.Select(sheetName => new ExcelWorksheet(application, sheetName)).ToList();
        }

        /// <inheritdoc />
        public string Name { get; private set; }

        /// <inheritdoc />
        public Sheets Worksheets
        {
            get { return this; }
        }

        /// <inheritdoc />
        public dynamic ActiveSheet
        {
            get { return _sheets.FirstOrDefault(); }
        }

        /// <inheritdoc />
        public event WorkbookEvents_NewSheetEventHandler NewSheet;

        /// <inheritdoc />
        public event WorkbookEvents_SheetBeforeDeleteEventHandler SheetBeforeDelete;

        /// <inheritdoc />
        public event WorkbookEvents_SheetCalculateEventHandler SheetCalculate;

        /// <inheritdoc />
        public event WorkbookEvents_SheetActivateEventHandler SheetActivate;

        /// <inheritdoc />
        public event WorkbookEvents_SheetDeactivateEventHandler SheetDeactivate;

        /// <inheritdoc />
        public event WorkbookEvents_SheetSelectionChangeEventHandler SheetSelectionChange;

        /// <inheritdoc />
        public int Count
        {
            get { return _sheets.Count; }
        }

        /// <summary>The worksheet of that name.</summary>
        public ExcelWorksheet this[string sheetName]
        {
            get { return _sheets.Single(sheet => sheet.Name == sheetName); }
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }
    }
}
