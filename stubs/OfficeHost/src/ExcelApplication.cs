// Stand-in for Excel itself, the Office host program the Excel2IC add-in runs in (not rebuilt): a
// plain in-memory Excel with workbooks of worksheets whose cells hold values and number formats.

using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace OfficeHostStandIn
{
    /// <summary>
    /// The running Excel: its open workbooks, the selection, and the separators it formats numbers with.
    /// </summary>
    public sealed class ExcelApplication : Application, Workbooks
    {
        private readonly List<ExcelWorkbook> _workbooks = new List<ExcelWorkbook>();

        /// <summary>
        /// The user creates a new workbook of that name with worksheets of the given names; Excel
        /// raises <see cref="NewWorkbook"/>.
        /// </summary>
        public ExcelWorkbook AddWorkbook(string name, params string[] sheetNames)
        {
            var book = new ExcelWorkbook(this, name, sheetNames);
            _workbooks.Add(book);
            var handler = NewWorkbook;
            if (handler != null)
            {
                handler(book);
            }
            return book;
        }

        /// <summary>
        /// The user closes the workbook; Excel raises <see cref="WorkbookDeactivate"/> while the
        /// book is still open, then the book leaves <see cref="Workbooks"/>.
        /// </summary>
        public void CloseWorkbook(ExcelWorkbook book)
        {
            var handler = WorkbookDeactivate;
            if (handler != null)
            {
                handler(book);
            }
            _workbooks.Remove(book);
        }

        /// <inheritdoc />
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        /// <inheritdoc />
        public event AppEvents_NewWorkbookEventHandler NewWorkbook;

        /// <inheritdoc />
        public event AppEvents_WorkbookAfterSaveEventHandler WorkbookAfterSave;

        /// <inheritdoc />
        public event AppEvents_WorkbookDeactivateEventHandler WorkbookDeactivate;

        /// <inheritdoc />
        public Application Application
        {
            get { return this; }
        }

        /// <inheritdoc />
        public Workbooks Workbooks
        {
            get { return this; }
        }

        /// <inheritdoc />
        public dynamic Selection { get; internal set; }

        /// <inheritdoc />
        public Range Range
        {
            get { return ((ExcelWorksheet)_workbooks[_workbooks.Count - 1].ActiveSheet).Range; }
        }

        /// <inheritdoc />
        public string DecimalSeparator
        {
            get { return "."; }
        }

        /// <inheritdoc />
        public string ThousandsSeparator
        {
            get { return ","; }
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _workbooks.GetEnumerator();
        }
    }
}
