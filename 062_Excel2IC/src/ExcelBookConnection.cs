/*
 * Keeps one duplex WCF named-pipe connection to an Excel workbook and fans its notifications out
 * to subscribed handlers. Connecting starts from a named event per book: if it is already signaled
 * the channel is opened at once, otherwise WaitEventTasks watches it on a background thread and
 * calls back when it is set. Once the channel is open, every pending subscription is registered
 * with the service. A channel close, a fault or a book close clears the subscribed flags and
 * starts the wait again. All service callbacks and channel events are posted to the
 * synchronization context captured in the constructor, so subscription state is read and changed
 * on that context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace Excel2IC
{
    internal class ExcelBookConnection : IBookServiceCallback, IDisposable
    {
        /// <summary>
        /// Must run on the thread whose context should receive notifications; if that thread has
        /// none, a Windows Forms context is installed on it before being captured.
        /// </summary>
        public ExcelBookConnection(string bookName)
        {
            _bookName = bookName.ToUpper();

            if (SynchronizationContext.Current == null)
                SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            _syncContext = SynchronizationContext.Current;

            _subscriptions = new Dictionary<int, Subscription>();
        }

        private void connect()
        {
            // A live channel or a pending wait means a connection attempt is already under way, so
            // repeated subscribe calls do not start a second one.
            if (_bookService != null || _waitHandle != null)
                return;

            // The name is shared with onConnectionError, which opens the same event to reset it;
            // if the event already exists it is opened with its current state rather than
            // recreated.
            _waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, "EXCEL2IC_" + _bookName);
            // A zero timeout only polls the state without blocking the calling thread.
            if (_waitHandle.WaitOne(0))
            {
                //the event signaled -- the book is open -- connect
                onBookEventSignaled();
            }
            else
            {
                WaitEventTasks.WaitEvent(_waitHandle, onBookEventSignaled);
            }
        }

        private void onBookEventSignaled()
        {
            // The WaitEventTasks thread calls this off the captured context, so it re-posts
            // itself; the second pass finds the right context and continues.
            if (SynchronizationContext.Current != _syncContext)
            {
                //post in the right context...
                _syncContext.Post(delegate
                {
                    onBookEventSignaled();
                }, null);

                return;
            }

            try
            {
                if (_waitHandle != null)
                {
                    // The signal has been consumed, so the handle is released; connect() checks
                    // this field, and leaving it set would block later reconnection.
                    _waitHandle.Dispose();
                    _waitHandle = null;
                }

                NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                // 96 * 1024 * 1024 = 100,663,296 bytes, the upper bound for one incoming message
                // such as a large range update.
                binding.MaxReceivedMessageSize = 96 * 1024 * 1024; //allow 96 Mb!

                _bookService = DuplexChannelFactory<IBookService>.CreateChannel(
                    new InstanceContext(this),
                    binding,
                    new EndpointAddress("net.pipe://localhost/quarevia/excel2ic/" + _bookName)
                    );

                var channel = (ICommunicationObject)_bookService;
                // The open runs asynchronously; because this method runs on the captured context,
                // TaskScheduler.FromCurrentSynchronizationContext makes the continuation run there
                // too.
                Task.Factory.FromAsync(
                          channel.BeginOpen, channel.EndOpen
                          , null,
                           TaskCreationOptions.None)
                          .ContinueWith(t =>
                         {
                             if (t.Status == TaskStatus.RanToCompletion)
                             {
                                 onConnected();
                             }
                             else if (t.IsFaulted)
                             {
                                 // The field is cleared only if no newer channel has replaced it,
                                 // so a late failure cannot discard a fresh connection.
                                 if (ReferenceEquals(_bookService, channel))
                                     _bookService = null;
                                 // onConnectionError returns true for every exception, so Handle
                                 // treats all of them as handled and nothing is rethrown.
                                 t.Exception.Handle(onConnectionError);
                             }
                         }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                onError("Can't open communication channel.", ex);
            }
        }

        private void onConnected()
        {
            var channel = (ICommunicationObject)_bookService;
            if (channel != null)
            {
                // Hooked only after a successful open, and unhooked in disconnect before Close, so
                // a deliberate close does not trigger reconnect.
                channel.Closed += handleChannelClosed;
                channel.Faulted += handleChannelFaulted;

                try
                {
                    if (!string.IsNullOrEmpty(_logPath))
                        _bookService.SetLogFolder(_logPath);

                    // Subscribe skips subscriptions whose flag is already set, so only those added
                    // while the channel was closed, or whose flags were reset, are sent.
                    foreach (var sub in _subscriptions.Values)
                        sub.Subscribe(_bookService);
                }
                catch (Exception ex)
                {
                    onError("Subscription error.", ex);
                }
            }
        }

        private bool onConnectionError(Exception ex)
        {
            // Null after Dispose, so a late failure is ignored. Otherwise the loop below passes
            // null, which only clears each subscribed flag so onConnected will register every
            // subscription again.
            if (_subscriptions == null)
                return true;

            //reset errors' occurance
            foreach (var sub in _subscriptions.Values)
                sub.Unsubscribe(null);

            // An unreachable endpoint means the signaled event is stale: it is reset and connect()
            // waits on a fresh handle until the add-in sets it again, instead of reporting an
            // error.
            if (ex is EndpointNotFoundException)
            {
                //add-in crushed or unexpected endpoint
                try
                {
                    var waitHandle = EventWaitHandle.OpenExisting("EXCEL2IC_" + _bookName);
                    waitHandle.Reset(); //reset the custom event. It works as: false = add-in is disconnected; true = add-in is connected
                    waitHandle.Dispose();
                }
                catch (Exception)
                {
                }

                // _waitHandle was nulled in onBookEventSignaled and _bookService was nulled if it
                // was the failed channel, so connect() is not skipped.
                connect();
            }
            else
                onError("Connection error.", ex);

            return true;
        }

        /// <summary>
        /// Tears down in a fixed order: stop waiting on the named event, then detach and close the
        /// channel, then clear subscribed flags without calling the service.
        /// </summary>
        private void disconnect()
        {
            if (_waitHandle != null)
            {
                WaitEventTasks.CancelWait(_waitHandle);
                _waitHandle.Dispose();
                _waitHandle = null;
            }

            if (_bookService != null)
            {
                var channel = (ICommunicationObject)_bookService;
                _bookService = null;

                channel.Closed -= handleChannelClosed;
                channel.Faulted -= handleChannelFaulted;

                // Close is attempted only on an Opened channel, and its failure is swallowed
                // because the connection is being dropped in any case.
                if (channel.State == CommunicationState.Opened)
                {
                    try
                    {
                        channel.Close();
                    }
                    catch (Exception) //channel.Close may fail
                    {
                    }
                }
            }

            foreach (var sub in _subscriptions.Values)
                sub.Unsubscribe(null);//just reset the flag
        }

        public void Dispose()
        {
            disconnect();
            // With this null, already-posted callbacks, onError, reconnect and onConnectionError
            // do nothing, and HasSubscriptions reports false.
            _subscriptions = null;
        }

        private bool isConnectionOpen
        {
            get { return _bookService != null && ((ICommunicationObject)_bookService).State == CommunicationState.Opened; }
        }

        /// <summary>
        /// The path is always stored for onConnected to send later; it is sent now only if the
        /// channel is open.
        /// </summary>
        public void SetAddInLogPath(string path)
        {
            try
            {
                _logPath = path;
                if (isConnectionOpen)
                    _bookService.SetLogFolder(_logPath);
            }
            catch (Exception ex)
            {
                onError("SetLogPath error.", ex);
            }
        }

        public void SubscribeCellNotifs(string sheetName, string coord, IExcelCellSubscriptionHandler handler)
        {
            sheetName = sheetName.ToUpper();
            coord = coord.ToUpper();

            // Cell subscriptions are shared: a second handler for the same upper-cased sheet and
            // coordinate joins the existing subscription instead of adding another service
            // registration, so "a1" and "A1" on one sheet map to one Id.
            var sub = _subscriptions.Values.OfType<CellSubscription>()
                .FirstOrDefault(x => x.SheetName == sheetName && x.Range == coord);

            if (sub == null)
            {
                sub = new CellSubscription(sheetName, coord);
                _subscriptions.Add(sub.Id, sub);

                // While the channel is not open, registration is deferred to onConnected.
                if (isConnectionOpen)
                    sub.Subscribe(_bookService);
            }

            // For a cell, adding the handler also replays the last non-empty value to it at once.
            sub.AddHandler(handler);

            // Starts a connection attempt if none exists or is pending; otherwise a no-op.
            connect();
        }

        public void SubscribeRangeNotifs(string sheetName, string range, bool separateDT, IExcelRangeSubscriptionHandler handler)
        {
            // Unlike cells, each range request gets its own subscription and Id, even for an
            // identical sheet and range; the constructor does the upper-casing.
            var sub = new RangeSubscription(sheetName, range, separateDT);
            _subscriptions.Add(sub.Id, sub);

            if (isConnectionOpen)
                sub.Subscribe(_bookService);

            sub.AddHandler(handler);

            connect();
        }

        public bool Unsubscribe(IExcelSubscriptionHandler handler)
        {
            // Only the first subscription holding the handler is changed; a removal from the
            // dictionary inside this foreach is followed by an immediate return, so enumeration
            // never continues past the change.
            foreach (var sub in _subscriptions.Values)
            {
                if (sub.RemoveHandler(handler))
                {
                    if (!sub.HasHandlers)
                    {
                        _subscriptions.Remove(sub.Id);
                        // When the channel is closed the service is not told; the subscription is
                        // simply dropped here.
                        if (isConnectionOpen)
                            sub.Unsubscribe(_bookService);
                    }
                    return true;
                }
            }

            return false;
        }

        public bool HasSubscriptions
        {
            get { return _subscriptions != null && _subscriptions.Count > 0; }
        }

        #region WCF Callback members

        void IBookServiceCallback.OnValueFormatChanged(int id, ValueFormat[] formats)
        {
            // WCF delivers callbacks on its own threads, so each one is posted to the captured
            // context and the subscription is looked up there by the Id the service echoes back.
            _syncContext.Post((o) =>
            {
                Subscription sub;
                if (_subscriptions != null && _subscriptions.TryGetValue(id, out sub))
                    sub.OnValueFormatChanged(formats);
            }, null);
        }

        void IBookServiceCallback.OnCellValueChanged(int id, string newValue)
        {
            _syncContext.Post((o) =>
            {
                Subscription sub;
                // The type check drops a cell callback whose Id belongs to a range subscription,
                // and vice versa.
                if (_subscriptions != null && _subscriptions.TryGetValue(id, out sub) && sub is CellSubscription)
                    ((CellSubscription)sub).OnCellValueChanged(newValue);
            }, null);
        }

        void IBookServiceCallback.OnRangeValuesChanged(int id, int startRowIndex, DateTime[] times, double[][] newValues)
        {
            _syncContext.Post((o) =>
            {
                Subscription sub;
                if (_subscriptions != null && _subscriptions.TryGetValue(id, out sub) && sub is RangeSubscription)
                    ((RangeSubscription)sub).OnRangeValuesChanged(startRowIndex, times, newValues);
            }, null);
        }

        void IBookServiceCallback.OnError(int id, string error)
        {
            _syncContext.Post((o) =>
            {
                Subscription sub;
                if (_subscriptions != null && _subscriptions.TryGetValue(id, out sub))
                    sub.OnError(error);
            }, null);
        }

        void IBookServiceCallback.OnBookClose()
        {
            // Closing the workbook ends the current channel; disconnect followed by reconnect
            // clears values and flags and, if subscriptions remain, waits on the named event again
            // for the book to reopen.
            _syncContext.Post((o) =>
            {
                try
                {
                    disconnect();
                    reconnect();
                }
                catch (Exception ex)
                {
                    onError("Workbook is closed. Reconnection error is occurred.", ex);
                }
            }, null);
        }

        private void handleChannelClosed(object sender, EventArgs e)
        {
            _syncContext.Post((o) =>
            {
                reconnect();
            }, null);
        }

        private void handleChannelFaulted(object sender, EventArgs e)
        {
            _syncContext.Post((o) =>
            {
                onError("Excel connection is faulted", null);
                reconnect();
            }, null);
        }
        #endregion

        /// <summary>
        /// The service reference is dropped without calling Close. Each subscription clears its
        /// cached value, notifying its handlers, and its subscribed flag, so the next onConnected
        /// registers all of them again.
        /// </summary>
        private void reconnect()
        {
            _bookService = null;

            if (_subscriptions == null)
                return;

            foreach (var sub in _subscriptions.Values)
            {
                sub.ResetValue();
                sub.Unsubscribe(null);
            }

            if (HasSubscriptions)
                connect();
        }

        private void onError(string error, Exception ex)
        {
            if (_subscriptions == null)
                return;

            foreach (var sub in _subscriptions.Values)
                sub.OnError(error, ex);
        }

        /// <summary>
        /// Base for one service registration identified by Id, holding the handlers that share it
        /// and a flag telling whether the service currently knows the Id.
        /// </summary>
        private abstract class Subscription
        {
            /// <summary>
            /// Static, so Ids are unique across all book connections in the process; the
            /// pre-increment makes the first Id 2.
            /// </summary>
            private static int _nextId = 1;

            public readonly int Id;

            public readonly string SheetName;
            public readonly string Range;

            protected readonly List<IExcelSubscriptionHandler> _handlers;

            /// <summary>
            /// Set once Subscribe has reached the service and cleared by Unsubscribe; it keeps
            /// Subscribe idempotent across reconnects.
            /// </summary>
            protected bool _subscribed;

            public Subscription(string sheet, string range)
            {
                Id = ++_nextId;

                SheetName = sheet.ToUpper();
                Range = range.ToUpper();

                _handlers = new List<IExcelSubscriptionHandler>(1);
            }

            public abstract void Subscribe(IBookService bookService);

            /// <summary>
            /// A null service only clears the flag, which callers use to mark registrations as lost
            /// after a disconnect. A CommunicationException from the service call is ignored, and
            /// the flag is cleared either way.
            /// </summary>
            public void Unsubscribe(IBookService bookService)
            {
                if (_subscribed && bookService != null)
                {
                    try //call the service only if the channel is opened
                    {
                        bookService.Unsubscribe(Id);
                    }
                    catch (CommunicationException) { }
                }
                _subscribed = false;
            }

            public bool HasHandlers
            {
                get { return _handlers.Count > 0; }
            }

            public virtual void AddHandler(IExcelSubscriptionHandler handler)
            {
                _handlers.Add(handler);
            }

            public bool RemoveHandler(IExcelSubscriptionHandler handler)
            {
                return _handlers.Remove(handler);
            }

            public abstract void ResetValue();

            public virtual void OnValueFormatChanged(ValueFormat[] formats) {}

            public void OnError(string error, Exception ex = null)
            {
                // Iterating backwards by index keeps the loop valid if a handler removes itself
                // from the list during its callback.
                for (int i = _handlers.Count - 1; i >= 0; --i)
                    _handlers[i].OnError(error, ex);
            }
        }

        private class CellSubscription : Subscription
        {
            public CellSubscription(string sheet, string coord) : base(sheet, coord) { }

            /// <summary>
            /// The cast holds because SubscribeCellNotifs only accepts
            /// IExcelCellSubscriptionHandler instances for cell subscriptions.
            /// </summary>
            public override void AddHandler(IExcelSubscriptionHandler handler)
            {
                base.AddHandler(handler);
                // A late joiner gets the current value at once instead of waiting for the next
                // change; null or empty values are not replayed.
                if (!string.IsNullOrEmpty(LastValue))
                    ((IExcelCellSubscriptionHandler)handler).OnValueChanged(LastValue);
            }

            public override void Subscribe(IBookService bookService)
            {
                if (!_subscribed)
                {
                    bookService.SubscribeCellChange(Id, SheetName, Range);
                    _subscribed = true;
                }
            }

            public string LastValue;
            public override void ResetValue()
            {
                // Handlers are told null only when there was a value, so repeated resets do not
                // send repeated notifications.
                if (LastValue != null)
                {
                    LastValue = null;
                    for (int i = _handlers.Count - 1; i >= 0; --i)
                        ((IExcelCellSubscriptionHandler)_handlers[i]).OnValueChanged(null);
                }
            }

            public override void OnValueFormatChanged(ValueFormat[] formats)
            {
                for (int i = _handlers.Count - 1; i >= 0; --i)
                    ((IExcelCellSubscriptionHandler)_handlers[i]).OnValueFormatChanged(formats[0].DecimalPlaces, formats[0].Scale);
            }

            public void OnCellValueChanged(string newValue)
            {
                LastValue = newValue;
                for (int i = _handlers.Count - 1; i >= 0; --i)
                    ((IExcelCellSubscriptionHandler)_handlers[i]).OnValueChanged(newValue);

            }
        }


        private class RangeSubscription : Subscription
        {
            public readonly bool SeparateDT;

            public RangeSubscription(string sheet, string range, bool separateDT) : base(sheet, range)
            {
                SeparateDT = separateDT;
            }

            public override void AddHandler(IExcelSubscriptionHandler handler)
            {
                base.AddHandler(handler);
            }

            public override void Subscribe(IBookService bookService)
            {
                if (!_subscribed)
                {
                    bookService.SubscribeRangeChange(Id, SheetName, Range, SeparateDT);
                    _subscribed = true;
                }
            }

            public override void ResetValue()
            {
                // Handlers receive start index 0 with null times and values as the reset
                // notification; unlike cells, this is sent on every reset.
                for (int i = _handlers.Count - 1; i >= 0; --i)
                    ((IExcelRangeSubscriptionHandler)_handlers[i]).OnRangeChanged(0, null, null);
            }

            public override void OnValueFormatChanged(ValueFormat[] formats)
            {
                // Each format becomes a (DecimalPlaces, Scale) pair, e.g. formats {2, 1} and {0,
                // 1000} give [(2,1), (0,1000)]; the one array is passed to every handler.
                var tuples = new Tuple<int, int>[formats.Length];
                for (int i = 0; i < formats.Length; ++i)
                    tuples[i] = new Tuple<int, int>(formats[i].DecimalPlaces, formats[i].Scale);

                for (int i = _handlers.Count - 1; i >= 0; --i)
                    ((IExcelRangeSubscriptionHandler)_handlers[i]).OnValueFormatChanged(tuples);
            }

            public void OnRangeValuesChanged(int startRowIndex, DateTime[] times, double[][] newValues)
            {
                for (int i = _handlers.Count - 1; i >= 0; --i)
                    ((IExcelRangeSubscriptionHandler)_handlers[i]).OnRangeChanged(startRowIndex, times, newValues);
            }
        }

        private readonly string _bookName;

        private Dictionary<int, Subscription> _subscriptions;

        private IBookService _bookService;

        private WaitHandle _waitHandle;
        private SynchronizationContext _syncContext;

        private string _logPath; //add-in log path
    }

    /// <summary>
    /// Runs at most one background thread, which waits on all registered handles plus a break
    /// signal and calls each handle's action once when that handle is set.
    /// </summary>
    internal static class WaitEventTasks
    {
        private static object _syncObject = new object();

        private static ManualResetEvent _breakSignal;
        private static Dictionary<WaitHandle, Action> _waitTasks;

        //add wait handle
        public static void WaitEvent(WaitHandle waitHandle, Action completionHandler)
        {
            //call this method synchronously
            lock (_syncObject)
            {
                if (_waitTasks == null)
                {
                    _breakSignal = new ManualResetEvent(false);
                    _waitTasks = new Dictionary<WaitHandle, Action>();
                    
                    // Started only when no thread is running; the thread sets _waitTasks to null
                    // when it exits, so the next registration starts a new one.
                    new Thread(waitHandlesThreadProc) { IsBackground = true }.Start(); //only thread creation is asynchronous
                }

                // Setting the break signal wakes the thread so it rebuilds its array with the new
                // handle; re-registering a handle replaces its action.
                _waitTasks[waitHandle] = completionHandler;
                _breakSignal.Set();
            }
        }

        public static void CancelWait(WaitHandle waitHandle)
        {
            lock (_syncObject)
            {
                if (_waitTasks != null)
                {
                    //remove it from the list
                    if (_waitTasks.Remove(waitHandle))
                        _breakSignal.Set();
                }
            }
        }

        private static void waitHandlesThreadProc()
        {
            while (true)
            {
                WaitHandle[] handles;
                lock (_syncObject)
                {
                    // With nothing left to wait on, the thread tears down its shared state under
                    // the lock and exits, so WaitEvent cannot race with the shutdown.
                    if (_waitTasks.Count == 0)
                    {
                        _waitTasks = null;
                        _breakSignal.Dispose();
                        _breakSignal = null;
                        break;
                    }
                    else
                    {
                        //make a handles array: original handles + break event
                        handles = new WaitHandle[_waitTasks.Count + 1];
                        _waitTasks.Keys.CopyTo(handles, 0);
                        handles[_waitTasks.Count] = _breakSignal;

                        // Reset under the lock: any WaitEvent or CancelWait after this point sets
                        // it again, so no change is missed.
                        _breakSignal.Reset(); //ensure it's not signaled
                    }
                }

                int signaled;
                try
                {
                    // The break signal is last, and WaitAny reports the lowest signaled index, so
                    // a set book event wins over a simultaneous break.
                    signaled = WaitHandle.WaitAny(handles);
                }
                catch (ObjectDisposedException)
                {
                    // A handle was cancelled and disposed after the array was built; rebuild it.
                    continue;
                }

                if (signaled != handles.Length - 1) //if it's not break -- then completed notification received
                {
                    Action completionHandler = null;
                    lock (_syncObject)
                    {
                        // The lookup fails if the handle was cancelled between the wait and this
                        // lock; then nothing is called.
                        if (_waitTasks.TryGetValue(handles[signaled], out completionHandler))
                        {
                            _waitTasks.Remove(handles[signaled]);
                        }
                    }
                    if (completionHandler != null)
                    {
                        // Called outside the lock on this background thread; onBookEventSignaled
                        // then re-posts itself to its connection's context.
                        completionHandler();
                    }
                }
            }
        }
    }
}
