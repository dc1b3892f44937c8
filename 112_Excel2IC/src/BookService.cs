/*
 * Hosts one open workbook as a named-pipe WCF service through which clients subscribe to cells or
 * ranges of its sheets. The constructor wires the sheet tracker and the book's recalculation
 * event, then opens the pipe together with a named event that is set while the pipe is up. Each
 * client call takes its callback channel on the WCF thread and posts the real work to the add-in's
 * synchronization context, where the per-sheet trackers and log folders are kept. Sheet additions
 * and removals rebind trackers to worksheets by name. Close detaches the trackers, tells
 * subscribed clients the book is closing and shuts the host.
 */
using Excel2IC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;

namespace Excel2IC
{
    /// <summary>
    /// ServiceHost(this) hosts an existing object, which WCF accepts only with single instancing,
    /// so every client connection on the pipe reaches this one object.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class BookService : IBookService
    {
        private Excel.Workbook _book;
        private WorksheetsTracker _sheetsTracker;
        /// <summary>
        /// Keyed by the sheet name a client subscribed with. A tracker is created on the first
        /// subscription to a sheet and dropped when its last subscription goes, and it may live on
        /// with Sheet set to null while no worksheet has that name.
        /// </summary>
        private Dictionary<string, SheetCellTracker> _cellTrackers;
        private ServiceHost _host;
        private EventWaitHandle _waitHandle;
        /// <summary>
        /// Log folder per client callback channel, null until the first valid SetLogFolder call,
        /// and read by ReportError to decide where an error is logged.
        /// </summary>
        Dictionary<IBookServiceCallback, string> _logFolders;

        /// <summary>
        /// Serves <paramref name="book"/>: follows its sheets and their recalculation, and opens the
        /// book's pipe.
        /// </summary>
        public BookService(Excel.Workbook book)
        {
            _book = book;
            _cellTrackers = new Dictionary<string, SheetCellTracker>();
            _sheetsTracker = new WorksheetsTracker(book);
            _sheetsTracker.SheetsChanged += handleSheetsChanged;
            _sheetsTracker.ErrorOccurred += handleSheetTrackerError;
            // The worksheet tracker hooks this event too; here it only forwards a recalculation to
            // the tracker of that sheet, if there is one.
            _book.SheetCalculate += handleSheetCalculate;
            startServer();
        }

        private void startServer()
        {
            try
            {
                // Without transport security, and with an unlimited receive timeout, an idle
                // client session is never closed for inactivity.
                var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { ReceiveTimeout = TimeSpan.MaxValue };
                _host = new ServiceHost(this);
                // The address ends in the upper-cased book name, e.g. "Book1.xlsx" gives
                // ".../excel2ic/BOOK1.XLSX", so there is one pipe per book name and a client needs
                // only that name to connect.
                _host.AddServiceEndpoint(typeof(IBookService), binding, "net.pipe://localhost/quarevia/excel2ic/" + _book.Name.ToUpper());
                _host.Open();
                // A named manual-reset event built from the same upper-cased book name; it is set
                // once the host is open and reset by stopServer before the host closes, so its
                // state follows the pipe.
                if (_waitHandle == null)
                {
                    _waitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, "EXCEL2IC_" + _book.Name.ToUpper());
                }
                _waitHandle.Set();
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, so the constructor still completes and the
                // book's sheets keep being tracked even if the pipe could not open.
                ReportError(ex);
            }
        }

        private void stopServer()
        {
            if (_waitHandle != null)
            {
                _waitHandle.Reset();
                _waitHandle.Close();
                _waitHandle = null;
            }
            if (_host != null)
            {
                // getCallbacks gathers the distinct channels of all subscriptions, so each
                // subscribed client gets OnBookClose once; a client with no subscription is not
                // told.
                foreach (var cb in getCallbacks())
                {
                    // A client that went away without unsubscribing must not block shutdown.
                    try { cb.OnBookClose(); }
                    catch (Exception) { }
                }
                try
                {
                    // A graceful close gets 500 ms; if it throws, Abort tears the host down at
                    // once.
                    _host.Close(TimeSpan.FromMilliseconds(500));
                }
                catch (Exception)
                {
                    _host.Abort();
                }
                _host = null;
            }
        }
        private void handleSheetsChanged(object sender, CollectionChangeEventArgs e)
        {
            try
            {
                var name = e.Element as string;
                // Only sheets that have a tracker matter. On Add the tracker is bound to the
                // worksheet now carrying that name, so a subscription to a deleted or renamed
                // sheet resumes when a sheet with that name appears again.
                if (_cellTrackers.TryGetValue(name, out var tracker))
                {
                    if (e.Action == CollectionChangeAction.Add)
                    {
                        var sheet = getWorksheet(name);
                        if (sheet != null)
                            tracker.Sheet = sheet;
                    }
                    else if (e.Action == CollectionChangeAction.Remove)
                    {
                        tracker.Sheet = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private void handleSheetTrackerError(object sender, System.IO.ErrorEventArgs e)
        {
            ReportError(e.GetException());
        }

        private void handleSheetCalculate(object sheet)
        {
            try
            {
                var sheetName = ((Excel.Worksheet)sheet).Name;
                if (_cellTrackers.TryGetValue(sheetName, out var tracker))
                {
                    tracker.OnCalculate();
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
        /// <summary>
        /// Order matters: trackers are detached first, stopServer runs while _cellTrackers still
        /// holds them because getCallbacks reads it to send OnBookClose, and only then are they
        /// cleared.
        /// </summary>
        public void Close()
        {
            try
            {
                foreach (var tracker in _cellTrackers.Values)
                {
                    tracker.Sheet = null;
                }
                stopServer();
                _cellTrackers.Clear();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        void IBookService.SetLogFolder(string path)
        {
            // The channel must be read here, since OperationContext.Current exists only on the
            // call's own thread. The posted work runs later on the add-in's synchronization
            // context, so the call returns before it is done and no failure reaches the client.
            var callback = OperationContext.Current.GetCallbackChannel<IBookServiceCallback>();
            Globals.ThisAddIn.SyncContext.Post(_ =>
            {
                try
                {
                    // An empty path unregisters the client; a directory that does not exist is
                    // ignored without any report; a valid one is stored as a full path.
                    if (string.IsNullOrEmpty(path))
                    {
                        _logFolders?.Remove(callback);
                    }
                    else
                    {
                        if (Directory.Exists(path))
                        {
                            if (_logFolders == null)
                                _logFolders = new Dictionary<IBookServiceCallback, string>(1);
                            _logFolders[callback] = Path.GetFullPath(path);
                        }
                    }
                }
                catch (Exception) { }
            }, null);
        }

        void IBookService.SubscribeCellChange(int subscriptionId, string sheetName, string coord)
        {
            var callback = OperationContext.Current.GetCallbackChannel<IBookServiceCallback>();
            Globals.ThisAddIn.SyncContext.Post(_ =>
            {
                try
                {
                    // The first subscription to a sheet creates its tracker; Sheet is null when no
                    // worksheet has that name yet, and handleSheetsChanged binds it when one is
                    // added.
                    if (!_cellTrackers.TryGetValue(sheetName, out var tracker))
                    {
                        tracker = new SheetCellTracker(this, sheetName);
                        tracker.Sheet = getWorksheet(sheetName);
                        _cellTrackers.Add(sheetName, tracker);
                    }
                    tracker.AddCellSubscription(subscriptionId, callback, coord);
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }, null);
        }
        void IBookService.SubscribeRangeChange(int subscriptionId, string sheetName, string range, bool separateDT)
        {
            var callback = OperationContext.Current.GetCallbackChannel<IBookServiceCallback>();
            Globals.ThisAddIn.SyncContext.Post(_ =>
            {
                try
                {
                    if (!_cellTrackers.TryGetValue(sheetName, out var tracker))
                    {
                        tracker = new SheetCellTracker(this, sheetName);
                        tracker.Sheet = getWorksheet(sheetName);
                        _cellTrackers.Add(sheetName, tracker);
                    }
                    // Same tracker lookup as for a single cell; separateDT is passed through
                    // unchanged.
                    tracker.AddRangeSubscription(subscriptionId, callback, range, separateDT);
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }, null);
        }

        void IBookService.Unsubscribe(int subscriptionId)
        {
            var callback = OperationContext.Current.GetCallbackChannel<IBookServiceCallback>();
            Globals.ThisAddIn.SyncContext.Post(_ =>
            {
                try
                {
                    // A subscription is matched by its id and the calling channel together.
                    // Removing the emptied tracker inside the foreach is only possible because the
                    // loop breaks right after, so the enumerator is not used again.
                    foreach (var tracker in _cellTrackers)
                    {
                        if (tracker.Value.RemoveSubscription(subscriptionId, callback))
                        {
                            if (tracker.Value.Subscriptions.Count == 0)
                            {
                                tracker.Value.Dispose();
                                _cellTrackers.Remove(tracker.Key);
                            }
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }, null);
        }

        /// <summary>
        /// Matches names ignoring case in the current culture and returns the first match, or null
        /// when there is none or reading the sheets fails. The Sheets collection is released in
        /// finally; the returned worksheet is not.
        /// </summary>
        private Excel.Worksheet getWorksheet(string name)
        {
            Excel.Sheets sheets = null;
            try
            {
                sheets = _book.Worksheets;
                foreach (Excel.Worksheet worksheet in sheets)
                {
                    if (string.Equals(worksheet.Name, name, StringComparison.CurrentCultureIgnoreCase))
                       return worksheet;
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
            finally
            {
                if (sheets != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sheets);
            }
            return null;
        }

        private ICollection<IBookServiceCallback> getCallbacks()
        {
            var callbacks = new HashSet<IBookServiceCallback>();
            foreach (var tracker in _cellTrackers)
            {
                foreach (var sub in tracker.Value.Subscriptions)
                {
                    callbacks.Add(sub.Callback);
                }
            }
            return callbacks;
        }

        public void ReportError(Exception ex, string sheetName = null, Subscription subscription = null)
        {
            var bookName = string.Empty;
            // Reading the name of a closing book can throw; the message then shows an empty
            // workbook name.
            try { bookName = _book.Name; }
            catch (Exception) { }

            ICollection<string> folders = null;
            if (_logFolders != null)
            {
                // By default every registered folder receives the error; a subscription whose
                // client set a folder narrows it to that one. With no folders registered, null is
                // passed.
                folders = _logFolders.Values;
                if (subscription != null)
                {
                    if (_logFolders.TryGetValue(subscription.Callback, out var path))
                        folders = new string[] { path };
                }
            }
            // Example without a subscription: "BookService error (Workbook=Book1.xlsx;
            // Worksheet=Sheet1)".
            var message = string.Format("BookService error (Workbook={0}{1}{2})",
                bookName,
                string.IsNullOrEmpty(sheetName) ? string.Empty : "; Worksheet="+sheetName,
                subscription == null ? string.Empty : "; Subscription=" + subscription.ToString());
            Globals.ThisAddIn.ReportError(folders, message, ex);
        }
    }
}
