/*
 * Routes Excel cell and range subscription requests to one ExcelBookConnection per workbook, kept
 * in a lazily created dictionary keyed by the upper-cased book name. Callers subscribe with a
 * handler object and later unsubscribe with that same object. The connection that owns the handler
 * is found by scanning all books. When a book's last subscription goes, its connection is disposed
 * and dropped, and the dictionary itself is released once it is empty. Failures in these calls are
 * not thrown but reported to the caller's handler through OnError, and the stored add-in log path
 * is pushed to every existing and future connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Excel2IC
{
    public interface IExcelSubscriptionHandler : IDisposable
    {
        void OnError(string message, Exception ex);
    }

    public interface IExcelCellSubscriptionHandler: IExcelSubscriptionHandler
    {
        void OnValueChanged(string newValue);
        void OnValueFormatChanged(int decimalPlaces, int scale);
    }

    public interface IExcelRangeSubscriptionHandler : IExcelSubscriptionHandler
    {
        void OnRangeChanged(int startRowIndex, DateTime[] times, double[][] values);
        void OnValueFormatChanged(Tuple<int, int>[] format);
    }

    public static class Excel2ICSubscriptions
    {
        private static Dictionary<string, ExcelBookConnection> _bookConnections; //upper names

        private static string _logPath; //add-in log path

        /// <summary>
        /// Existing connections get the path only when it differs from the stored one;
        /// getOrCreateBookConnection hands the stored value to connections created later.
        /// </summary>
        public static void SetAddInLogPath(string path)
        {
            if (_logPath != path)
            {
                if (_bookConnections != null)
                {
                    foreach (var conn in _bookConnections.Values)
                        conn.SetAddInLogPath(path);
                }
                _logPath = path;
            }
        }

        public static void SubscribeCellNotifs(string book, string sheet, string coord, IExcelCellSubscriptionHandler handler)
        {
            try
            {
                var conn = getOrCreateBookConnection(book);
                conn.SubscribeCellNotifs(sheet, coord, handler);
            }
            catch (Exception ex)
            {
                handler.OnError("Subscription to cell notifications is failed.", ex);
            }           
        }

        public static void SubscribeRangeNotifs(string book, string sheet, string range, bool separateDT, IExcelRangeSubscriptionHandler handler)
        {
            try
            {
                var conn = getOrCreateBookConnection(book);
                conn.SubscribeRangeNotifs(sheet, range, separateDT, handler);
            }
            catch (Exception ex)
            {
                handler.OnError("Subscription to range notifications is failed.", ex);
            }
        }

        public static void Unsubscribe(IExcelSubscriptionHandler handler)
        {
            try
            {
                if (_bookConnections != null)
                {
                    // Only the first connection holding the handler is touched; removing from the
                    // dictionary inside this foreach is tolerated only because the loop breaks
                    // right after.
                    foreach (var kvp in _bookConnections)
                    {
                        if (kvp.Value.Unsubscribe(handler))
                        {
                            if (!kvp.Value.HasSubscriptions)
                            {
                                // A null path is forwarded to the service if the channel is still
                                // open, before the connection is disposed.
                                kvp.Value.SetAddInLogPath(null);
                                kvp.Value.Dispose();

                                _bookConnections.Remove(kvp.Key);
                                if (_bookConnections.Count == 0)
                                    _bookConnections = null;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                handler.OnError("Unsubscription error.", ex);
            }
        }

        private static ExcelBookConnection getOrCreateBookConnection(string book)
        {
            if (_bookConnections == null)
                _bookConnections = new Dictionary<string, ExcelBookConnection>();

            // Upper-casing makes book lookup case-insensitive: "Book1.xlsx" and "BOOK1.XLSX" share
            // one connection.
            var upperBook = book.ToUpper();

            ExcelBookConnection conn;
            if (!_bookConnections.TryGetValue(upperBook, out conn))
            {
                conn = new ExcelBookConnection(upperBook);
                _bookConnections.Add(upperBook, conn);

                conn.SetAddInLogPath(_logPath);
            }

            return conn;
        }
    }
}
