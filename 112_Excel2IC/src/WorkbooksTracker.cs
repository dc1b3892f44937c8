/*
 * Keeps the names of Excel's open workbooks and raises BooksChanged with Add or Remove as books
 * appear, are renamed by saving or disappear. Opening or creating a book adds it directly; a
 * rename or a close is found by comparing the tracked names with the workbooks Excel still has.
 * Handler failures are caught and raised through ErrorOccurred rather than thrown back into Excel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;

namespace Excel2IC
{
    class WorkbooksTracker
    {
        /// <summary>
        /// Names of books taken to be open; findAbsentBook compares them with exact case.
        /// </summary>
        private HashSet<string> _bookNames;

        /// <summary>
        /// Follows Excel's workbooks, starting from those open now.
        /// </summary>
        public WorkbooksTracker()
        {
            var application = Globals.ThisAddIn.Application;
            _bookNames = new HashSet<string>();
            foreach (Excel.Workbook book in application.Workbooks)
            {
                _bookNames.Add(book.Name);
            }
            application.WorkbookOpen += handleBookAdded;
            application.NewWorkbook += handleBookAdded;
            application.WorkbookAfterSave += handleBookAfterSave;
            application.WorkbookDeactivate += handleBookDeactivate;
        }

        public event EventHandler<CollectionChangeEventArgs> BooksChanged;
        private void onBookAddedRemoved(string bookName, CollectionChangeAction action)
        {
            var handler = BooksChanged;
            if (handler != null)
                handler(this, new CollectionChangeEventArgs(action, bookName));
        }

        public event EventHandler<System.IO.ErrorEventArgs> ErrorOccurred;
        private void onErrorOccurred(Exception ex)
        {
            var handler = ErrorOccurred;
            if (handler != null)
                handler(this, new System.IO.ErrorEventArgs(ex));
        }

        private void handleBookAdded(Excel.Workbook book)
        {
            try
            {
                // The set ignores a duplicate name, but the Add event is still raised.
                _bookNames.Add(book.Name);
                onBookAddedRemoved(book.Name, CollectionChangeAction.Add);
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleBookAfterSave(Excel.Workbook book, bool success)
        {
            try
            {
                // A successful save under a name not yet tracked is taken as a rename: the tracked
                // name no longer matching any open book is removed with a Remove event, then the
                // new name is added. Saving under a tracked name changes nothing.
                if (success && !_bookNames.Contains(book.Name))
                {
                    var mu = findAbsentBook();
                    if (!string.IsNullOrEmpty(mu))
                    {
                        _bookNames.Remove(mu);
                        onBookAddedRemoved(mu, CollectionChangeAction.Remove);
                    }
                    _bookNames.Add(book.Name);
                    onBookAddedRemoved(book.Name, CollectionChangeAction.Add);
                }
            }
            catch (Exception ex)
            {
                onErrorOccurred(ex);
            }
        }
        private void handleBookDeactivate(Excel.Workbook book)
        {
            // The check is posted to the add-in's synchronization context, so it runs after this
            // event handler returns; each run removes at most one absent name.
            Globals.ThisAddIn.SyncContext.Post(_ =>
            {
                try
                {
                    var mu = findAbsentBook();
                    if (!string.IsNullOrEmpty(mu))
                    {
                        _bookNames.Remove(mu);
                        onBookAddedRemoved(mu, CollectionChangeAction.Remove);
                    }
                }
                catch (Exception ex)
                {
                    onErrorOccurred(ex);
                }
            }, null);
        }
        

        /// <summary>
        /// Returns the first tracked name with no open workbook of exactly that name, or an empty
        /// string when all are present. The Workbooks collection is released in finally, also when
        /// the loop returns early.
        /// </summary>
        private string findAbsentBook()
        {
            var books = Globals.ThisAddIn.Application.Workbooks;
            try
            {
                foreach (var name in _bookNames)
                {
                    var found = false;
                    foreach (Excel.Workbook book in books)
                    {
                        if (book.Name == name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        return name;
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(books);
            }
            return string.Empty;
        }
    }
}
