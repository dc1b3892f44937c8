/*
 * Keeps the subscriptions for one named worksheet and passes Excel events on to them. Setting
 * Sheet moves the Change and SelectionChange handlers to the new sheet and calls OnSheetChanged on
 * each subscription. After that, cell edits and OnCalculate go to OnCellsUpdated, and selections
 * go to OnSelectionChanged. An exception from a subscription is reported through BookService. If
 * it is a WCF communication failure, the subscription is also removed, which is why the loops
 * either run backwards or correct their index after an error.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Excel = Microsoft.Office.Interop.Excel;
namespace Excel2IC
{
    internal class SheetCellTracker : IDisposable
    {
        /// <summary>
        /// Receives every error from a subscription through ReportError.
        /// </summary>
        private readonly BookService _bookService;
        private readonly string _sheetName;
        /// <summary>
        /// Null while the workbook has no sheet by this name; subscriptions are told the same
        /// through OnSheetChanged(null).
        /// </summary>
        private Excel.Worksheet _sheet;
        private readonly List<Subscription> _subscriptions;

        public SheetCellTracker(BookService bookService, string sheetName)
        {
            _bookService = bookService;
            _sheetName = sheetName;
            _subscriptions = new List<Subscription>();
        }

        /// <summary>
        /// The tracked worksheet, or null while no sheet of that name exists. Setting it moves the
        /// change and selection handlers to the new sheet and hands it to every subscription.
        /// </summary>
        public Excel.Worksheet Sheet
        {
            get { return _sheet; }
            set
            {
                if (_sheet != null)
                {
                    _sheet.Change -= handleSheetChange;
                    _sheet.SelectionChange -= handleSelectionChange;
                }
                _sheet = value;
                if (_sheet != null)
                {
                    _sheet.Change += handleSheetChange;
                    _sheet.SelectionChange += handleSelectionChange;
                }
                // Runs backwards because onError may remove the current subscription during the
                // loop.
                for (int i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        _subscriptions[i].OnSheetChanged(_sheet);
                    }
                    catch (Exception ex)
                    {
                        onError(_subscriptions[i], ex);
                    }
                }
            }
        }

        private void handleSheetChange(Excel.Range target)
        {
            // Turns the edited range into a rect so that each subscription can ignore edits
            // outside its own cells.
            CellRect rect = target == null ? null : new CellRect(target);
            checkValues(rect);
        }

        private void handleSelectionChange(Excel.Range range)
        {
            CellRect rect = new CellRect(range);
            // This forward loop works out how many subscriptions onError removed, and steps the
            // index back by that count so no subscription is skipped.
            for (int i = 0; i < _subscriptions.Count; i++)
            {
                try
                {
                    _subscriptions[i].OnSelectionChanged(rect);
                }
                catch (Exception ex)
                {
                    var count = _subscriptions.Count;
                    onError(_subscriptions[i], ex);
                    // may be removed the subscription. the counter should be adjusted.
                    i -= count - _subscriptions.Count;
                }
            }
        }

        private void checkValues(CellRect rect)
        {
            // iterate reversely because it'd be removed while iteration
            for (int i = _subscriptions.Count - 1; i >= 0; i--)
            {
                try
                {
                    _subscriptions[i].OnCellsUpdated(rect);
                }
                catch (Exception ex)
                {
                    onError(_subscriptions[i], ex);
                }
            }
        }

        private void onError(Subscription subscription, Exception ex)
        {
            _bookService.ReportError(ex, _sheetName, subscription);
            // Only communication failures remove the subscription; any other exception is reported
            // and the subscription stays.
            if (ex is CommunicationException || ex is CommunicationObjectAbortedException)
            {
                // should remove subscription to prevent defunc subscriptions
                _subscriptions.Remove(subscription);
            }
        }

        public void OnCalculate()
        {
            // A recalculation can change any formula cell, so every subscription rescans its whole
            // area.
            checkValues(null);
        }

        public void AddCellSubscription(int subscriptionId, IBookServiceCallback callback, string coord)
        {
            // Adding an id that is already present for the same callback is ignored, so repeated
            // requests do not duplicate notifications.
            if (_subscriptions.Find(x => x.Id == subscriptionId && x.Callback == callback) != null)
            {
                return;
            }

            var subscription = new CellSubscription(subscriptionId, callback, coord);
            _subscriptions.Add(subscription);
            try
            {
                // The new subscription is bound right away, so it sends its first values without
                // waiting for an event. A failure here is only reported, unless it is a
                // communication failure.
                subscription.OnSheetChanged(_sheet);
            }
            catch (Exception ex)
            {
                onError(subscription, ex);
            }
        }

        public void AddRangeSubscription(int subscriptionId, IBookServiceCallback callback, string range, bool separateDT)
        {
            // As with cell subscriptions, a repeated id for the same callback is ignored.
            if (_subscriptions.Find(x => x.Id == subscriptionId && x.Callback == callback) != null)
            {
                return;
            }
            var subscription = new RangeSubscription(subscriptionId, callback, range, separateDT);
            _subscriptions.Add(subscription);
            try
            {
                subscription.OnSheetChanged(_sheet);
            }
            catch (Exception ex)
            {
                onError(subscription, ex);
            }
        }

        /// <summary>
        /// Matches on both the id and the callback, because different clients may use the same id.
        /// Only the first match, searching from the end, is removed.
        /// </summary>
        public bool RemoveSubscription(int subscriptionId, IBookServiceCallback callback)
        {
            for (int i = _subscriptions.Count - 1; i >= 0; i--)
            {
                if (_subscriptions[i].Id == subscriptionId && _subscriptions[i].Callback == callback)
                {
                    _subscriptions.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        public IList<Subscription> Subscriptions
        {
            get { return _subscriptions; }
        }

        public void Dispose()
        {
            // Empties the subscription list.
            _subscriptions.Clear();
        }
    }
}
