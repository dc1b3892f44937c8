using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;

namespace Excel2IC
{
    /// <summary>
    /// The add-in as Excel loads it, on Excel's thread and with Excel's Application. As it starts up
    /// it serves each open workbook through a <see cref="BookService"/> of its own, and follows the
    /// workbooks Excel opens, renames and closes; as it shuts down it closes the services.
    /// </summary>
    public sealed class ThisAddIn
    {
        /// <summary>The name of the log file an error report is appended to in each log folder.</summary>
        public const string LOG_FILE_NAME = "Excel2IC.log";

        private readonly Dictionary<string, BookService> _bookServices = new Dictionary<string, BookService>();
        private WorkbooksTracker _booksTracker;

        /// <summary>
        /// Creates the add-in for Excel's <paramref name="application"/> on the calling thread (Excel's),
        /// whose synchronization context becomes the add-in's.
        /// </summary>
        public ThisAddIn(Excel.Application application)
        {
            Application = application;
            SyncContext = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        /// <summary>The Excel the add-in runs in.</summary>
        public Excel.Application Application { get; private set; }

        /// <summary>The context of Excel's thread, on which the add-in touches Excel.</summary>
        public SynchronizationContext SyncContext { get; private set; }

        /// <summary>
        /// Starts a book service for each open workbook and follows the workbooks from now on.
        /// </summary>
        public void Startup()
        {
            Globals.ThisAddIn = this;
            _booksTracker = new WorkbooksTracker();
            _booksTracker.BooksChanged += handleBooksChanged;
            _booksTracker.ErrorOccurred += handleBooksTrackerError;
            foreach (Excel.Workbook book in Application.Workbooks)
            {
                startService(book);
            }
        }

        /// <summary>
        /// Closes the book services; their clients are told the books close.
        /// </summary>
        public void Shutdown()
        {
            foreach (var service in _bookServices.Values)
            {
                service.Close();
            }
            _bookServices.Clear();
        }

        /// <summary>
        /// Appends the message and the exception to the log file in each of the folders; with no
        /// folders, the report goes to the error output.
        /// </summary>
        public void ReportError(ICollection<string> folders, string message, Exception ex)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "{0:u} {1}{2}{3}{2}", DateTime.Now, message, Environment.NewLine, ex);
            if (folders == null || folders.Count == 0)
            {
                Console.Error.Write(text);
                return;
            }

            foreach (string folder in folders)
            {
                try
                {
                    File.AppendAllText(Path.Combine(folder, LOG_FILE_NAME), text);
                }
                catch (IOException)
                {
                    Console.Error.Write(text);
                }
            }
        }

        private void handleBooksChanged(object sender, CollectionChangeEventArgs e)
        {
            var name = (string)e.Element;
            if (e.Action == CollectionChangeAction.Remove)
            {
                BookService service;
                if (_bookServices.TryGetValue(name, out service))
                {
                    service.Close();
                    _bookServices.Remove(name);
                }
                return;
            }

            foreach (Excel.Workbook book in Application.Workbooks)
            {
                if (book.Name == name)
                {
                    startService(book);
                    return;
                }
            }
        }

        private void handleBooksTrackerError(object sender, ErrorEventArgs e)
        {
            ReportError(null, "WorkbooksTracker error", e.GetException());
        }

        private void startService(Excel.Workbook book)
        {
            // A repeated Add of a name already served keeps its service.
            if (!_bookServices.ContainsKey(book.Name))
            {
                _bookServices.Add(book.Name, new BookService(book));
            }
        }
    }
}
