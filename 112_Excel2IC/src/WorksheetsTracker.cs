/*
 * Keeps the worksheet names of one workbook and raises SheetsChanged with Add or Remove when they
 * change. New and deleted sheets are reported from their own events; a rename is not among the
 * hooked events, so it is caught by checkSheets, which runs when a calculation, deactivation or
 * selection change comes from a sheet other than the one recorded as active. Handler failures are
 * raised through ErrorOccurred.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace Excel2IC
{
    class WorksheetsTracker
    {
        private Excel.Workbook _book;
        /// <summary>
        /// Worksheet names in the order they were found or added; checkSheets brings it back in
        /// line with the workbook.
        /// </summary>
        private List<string> _sheetNames;
        /// <summary>
        /// Name of the sheet last seen as active. It is null after a deactivation, so the next
        /// event from any sheet runs a full check.
        /// </summary>
        private string _activeSheetName;

        /// <summary>
        /// Follows the sheets of <paramref name="book"/>, starting from those it has now.
        /// </summary>
        public WorksheetsTracker(Excel.Workbook book)
        {
            _book = book;
            _sheetNames = getActualSheetNames();
            var activeSheet = _book.ActiveSheet;
            _activeSheetName = activeSheet != null ? activeSheet.Name : "";
            _book.NewSheet += handleNewSheet;
            _book.SheetBeforeDelete += handleSheetBeforeDelete;
            _book.SheetCalculate += handleSheetCalculate;
            _book.SheetActivate += handleSheetActivate;
            _book.SheetDeactivate += handleSheetDeactivate;
            _book.SheetSelectionChange += handleSheetSelectionChange;
        }

        public event EventHandler<CollectionChangeEventArgs> SheetsChanged;
        private void onSheetAddedRemoved(string sheetName, CollectionChangeAction action)
        {
            var handler = SheetsChanged;
            if (handler != null)
                handler(this, new CollectionChangeEventArgs(action, sheetName));
        }

        public event EventHandler<System.IO.ErrorEventArgs> ErrorOccurred;
        private void onErrorOccurred(Exception ex)
        {
            var handler = ErrorOccurred;
            if (handler != null)
                handler(this, new System.IO.ErrorEventArgs(ex));
        }
        private void handleNewSheet(object sheet)
        {
            try
            {
                // The cast is to Worksheet; the name is added without checking for a duplicate,
                // and Add is raised.
                var sheetName = ((Excel.Worksheet)sheet).Name;
                _sheetNames.Add(sheetName);
                onSheetAddedRemoved(sheetName, CollectionChangeAction.Add);
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleSheetBeforeDelete(object sheet)
        {
            try
            {
                var sheetName = ((Excel.Worksheet)sheet).Name;
                _sheetNames.Remove(sheetName);
                onSheetAddedRemoved(sheetName, CollectionChangeAction.Remove);
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleSheetCalculate(object sheet)
        {
            try
            {
                // An event from a sheet other than the recorded active one may mean names changed,
                // so the whole list is compared again.
                if (_activeSheetName != ((Excel.Worksheet)sheet).Name)
                {
                    checkSheets();
                }
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleSheetActivate(object sheet)
        {
            try
            {
                _activeSheetName = ((Excel.Worksheet)sheet).Name;
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleSheetDeactivate(object sheet)
        {
            try
            {
                if (_activeSheetName != ((Excel.Worksheet)sheet).Name)
                {
                    checkSheets();
                }
                // Cleared so that the event from whichever sheet comes next no longer matches it
                // and forces a check.
                _activeSheetName = null;
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleSheetSelectionChange(object sheet, Excel.Range target)
        {
            try
            {
                if (_activeSheetName != ((Excel.Worksheet)sheet).Name)
                {
                    checkSheets();
                }
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }

        /// <summary>
        /// Compares the tracked names with the workbook's. Missing names are removed back to front
        /// so RemoveAt does not shift entries still to be visited; new names are looked for only
        /// when fewer are tracked than exist. Example: renaming "Sheet1" to "Data" removes "Sheet1"
        /// with a Remove event, leaves one name too few, then adds "Data" with an Add event.
        /// </summary>
        private void checkSheets()
        {
            var sheetNames = getActualSheetNames();
            for (int i = _sheetNames.Count - 1; i >= 0; --i)
            {
                if (!sheetNames.Contains(_sheetNames[i]))
                {
                    var name = _sheetNames[i];
                    _sheetNames.RemoveAt(i);
                    onSheetAddedRemoved(name, CollectionChangeAction.Remove);
                }
            }
            if (_sheetNames.Count < sheetNames.Count)
            {
                foreach (var name in sheetNames)
                {
                    if (!_sheetNames.Contains(name))
                    {
                        _sheetNames.Add(name);
                        onSheetAddedRemoved(name, CollectionChangeAction.Add);
                    }
                }
            }
            var activeSheet = _book.ActiveSheet;
            // The active name is read again, so later events from that sheet no longer trigger a
            // check.
            _activeSheetName = activeSheet != null ? activeSheet.Name : "";
        }

        private List<string> getActualSheetNames()
        {
            // Only worksheets are listed; the COM collection is released after its names are
            // copied.
            var sheets = _book.Worksheets;
            
            var names = new List<string>(sheets.Count);
            foreach (Excel.Worksheet sheet in sheets)
            {
                names.Add(sheet.Name);
            }
            System.Runtime.InteropServices.Marshal.ReleaseComObject(sheets);
            return names;
        }
    }
}
