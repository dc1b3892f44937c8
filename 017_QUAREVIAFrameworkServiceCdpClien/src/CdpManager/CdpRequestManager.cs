using System;
using System.Threading;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.PendingCalls;
using QUAREVIA.Framework.Service.CdpClientContract.Label;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    using CdpOperationDelegate = System.Action;

    /// <summary>
    /// Provides methods for connection to a CDP server and executing requests.
    /// </summary>
    internal sealed class CdpRequestManager : ICdpRequestManager
    {
        #region Constants

        internal const string DATA_SOURCE = "QUAREVIAOleDBProvider.QUAREVIAOleDBProvider";
        internal const string USER_ID = "";
        internal const string PASSWORD = "<CDP_PASSWORD>";
        
        private const string QUEUE_NAME = "CDP message queue";
            // The name of the message queue to which requests are posted.
        private const int REQUESTS_STORAGE_POLL_INTERVAL = 1000; // polling frequency of CDP requests storage.
            // [milliseconds]

        #endregion
      
        #region Fields

        private readonly object _syncRoot = new object();

        // The connection to CDP server timeout.
        private readonly int _connectionTimeout; // [sec]

        // The cdp max memory usage limitation.
        private readonly string _memoryLimitation;

        // Thread apartment state to start pumping thread.
        private readonly ApartmentState _apartmentState;

        private volatile CdpRequestManagerState _state;
        private WmQueuePump? _wmQueuePump; // message queue for requests

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CdpRequestManager"/> class.
        /// </summary>
        /// <param name="connectionFactory">Factory to create connections to a CDP server.</param>
        /// <param name="connectionTimeout">The connection timeout.</param>
        /// <param name="reconnectionAttempts">The number of attempts to connect to the CDP backend in a row.</param>
        /// <param name="pauseBetweenReconnections">The period of time between attempts to connect to the CDP backend.</param>
        /// <param name="requestTimeout">Timeout of a CDP requests.</param>
        /// <param name="memoryLimitations">Memory useage limitation.</param>
        /// <param name="dataUpdateNotificationMode">The value indicates whether recordset updates should generate notifications
        /// or if you will need to dynamically subscribe/unsubscribe to the updates when needed.</param>
        /// <param name="apartmentState">Thread apartment state to start pumping thread.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="connectionFactory"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException">The <paramref name="memoryLimitations"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="connectionTimeout"/> is less than <c>0</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="reconnectionAttempts"/> is less or equal to <c>0</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="pauseBetweenReconnections"/> is less than <c>0</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="requestTimeout"/> is less than <c>0</c>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="memoryLimitations"/> is empty.</exception>
        public CdpRequestManager(ICdpConnectionFactory connectionFactory, int connectionTimeout,
                                 int reconnectionAttempts, int pauseBetweenReconnections, int requestTimeout,
                                 string memoryLimitations, DataUpdateNotificationMode dataUpdateNotificationMode, 
                                 ApartmentState apartmentState)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(connectionFactory, "connectionFactory");
            QUAREVIAUtils.VerifyArgument(
                connectionTimeout >= 0,
                "'connectionTimeout' should be positive.");
            QUAREVIAUtils.VerifyArgument(
                reconnectionAttempts > 0,
                "'connectionAttemptsNumber' should be greater that 0.");
            QUAREVIAUtils.VerifyArgument(
                pauseBetweenReconnections >= 0, 
                "'pauseBetweenReconnections' should be positive.");
            QUAREVIAUtils.VerifyArgument(
                requestTimeout >= 0, 
                "'requestTimeout' should be positive.");
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(memoryLimitations, "cdpMemoryLimitations");
            QUAREVIAUtils.VerifyArgumentNotNull(dataUpdateNotificationMode, "dataUpdateNotificationMode");

            _cdpConnection = connectionFactory.Create();
            _connectionTimeout = connectionTimeout;
            _reconnectionAttempts = reconnectionAttempts;
            _pauseBetweenReconnections = TimeSpan.FromSeconds(pauseBetweenReconnections);
            _requestTimeout = TimeSpan.FromSeconds(requestTimeout);
            _memoryLimitation = memoryLimitations;
            _dataUpdateNotificationMode = dataUpdateNotificationMode;
            _apartmentState = apartmentState;
            _pendingRequestsStorage = new PendingCallStorage(REQUESTS_STORAGE_POLL_INTERVAL);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CdpRequestManager"/> class.
        /// The constructor overload is supposed to be used by unit tests only.
        /// </summary>
        /// <param name="cdpConnection">The connection to the CDP server.</param>
        /// <param name="connectionTimeout">The connection timeout.</param>
        /// <param name="cdpConnectionString">The CDP backend connection string.</param>
        /// <param name="connectionAttemptsNumber">The number of attempts to connect to the CDP backend in a row.</param>
        /// <param name="pauseBetweenConnectionAttempts">The period of time between attempts to connect to the CDP backend.</param>
        /// <param name="requestTimeout">Timeout of a CDP requests.</param>
        /// <param name="memoryLimitatation">MemorylimitationSetup.</param>
        /// <param name="apartmentState">Thread apartment state to start pumping thread.</param>
        internal CdpRequestManager(ICdpConnection cdpConnection, int connectionTimeout, string cdpConnectionString,
                                   int connectionAttemptsNumber, int pauseBetweenConnectionAttempts,
                                   int requestTimeout,string memoryLimitatation,
                                   ApartmentState apartmentState)
        {
            _cdpConnection = cdpConnection;
            _connectionTimeout = connectionTimeout;
            _reconnectionAttempts = connectionAttemptsNumber;
            _pauseBetweenReconnections = TimeSpan.FromSeconds(pauseBetweenConnectionAttempts);
            _requestTimeout = TimeSpan.FromSeconds(requestTimeout);
            _cdpConnectionString = cdpConnectionString;
            _pendingRequestsStorage = new PendingCallStorage(REQUESTS_STORAGE_POLL_INTERVAL);
            _memoryLimitation = memoryLimitatation;
            _apartmentState = apartmentState;
        }

        #endregion

        #region ICdpRequestManager Members

        /// <summary>
        /// Gets the state of a CDP manager connection to CDP server.
        /// </summary>
        public CdpRequestManagerState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Connects to a CDP server.
        /// </summary>
        public void Open()
        {
            lock (_syncRoot)
            {
                Log.Info("[CdpRequestManager.Open] Open connection to CDP server.");

                // Open is a no-op unless the state is Close, so repeated calls while Opening, Open
                // or Failed start no second pump.
                if (_state != CdpRequestManagerState.Close)
                {
                    return;
                }

                _state = CdpRequestManagerState.Opening;
                // A new pump thread is created per Open; the connection is opened on that thread,
                // not on the caller's, and the state stays Opening until openConnection finishes.
                _wmQueuePump = new WmQueuePump(QUEUE_NAME, _apartmentState);
                _wmQueuePump.PostAction(new CdpOperationDelegate(openConnection));
            }
        }

        /// <summary>
        /// Executes CDP request.
        /// </summary>
        /// <param name="cdpQuery">The CDP query to execute.</param>
        /// <param name="cdpRecordsetResponseHandler">Handler of a response.</param>
        /// <returns>Asynchronous request.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="cdpQuery"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="cdpRecordsetResponseHandler"/> is <see langword="null"/>.</exception>
        public ICdpAsyncRequest Execute(string cdpQuery, EventHandler<CdpRecordsetResponseEventArgs> cdpRecordsetResponseHandler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cdpQuery, "cdpQuery");
            QUAREVIAUtils.VerifyArgumentNotNull(cdpRecordsetResponseHandler, "cdpRecordsetResponseHandler");

            lock (_syncRoot)
            {
                // Requests are accepted while Opening: they queue behind openConnection on the
                // same pump and run only after the connection attempts finish.
                verifyIsNotClosed();
                // In the Failed state this closes and reopens under the held lock (Monitor is
                // reentrant), giving a fresh pump before the request is posted.
                reviveCdpConnectionIfNeeded();

                Log.Debug("[CdpRequestManager.Execute] Post CDP request to a queue. '{0}'", cdpQuery);
                ICdpAsyncRequest cdpRequest = _cdpConnection.CreateRequest(cdpQuery);

                // The manager's handlers are attached before the caller's, so timeout tracking
                // stops and Release is queued before the caller sees the response.
                cdpRequest.ExecutionStarted += onRequestExecutionStarted;
                cdpRequest.ExecutionCompleted += onRequestExecutionCompleted;
                cdpRequest.ExecutionCompleted += cdpRecordsetResponseHandler;
                _wmQueuePump!.PostAction(new CdpOperationDelegate(cdpRequest.Execute));

                return cdpRequest;
            }
        }
        
        /// <summary>
        /// Cancels CDP request.
        /// </summary>
        /// <param name="cdpAsyncRequest">The CDP request to cancel.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cdpAsyncRequest"/> is <see langword="null"/>.</exception>
        public void Cancel(ICdpAsyncRequest cdpAsyncRequest)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(cdpAsyncRequest, "cdpAsyncRequest");

            lock (_syncRoot)
            {
                verifyIsNotClosed();

                ICdpAsyncRequest cancelingCdpAsyncRequest = cdpAsyncRequest;
                // Timeout tracking is removed synchronously so the timer cannot fire SetTimedOut
                // for a request that is being cancelled.
                stopWaitingForTimeout(cancelingCdpAsyncRequest);

                Log.Debug("[CdpRequestManager.Cancel] Post canceling of a CDP request to a queue. '{0}'",
                          cancelingCdpAsyncRequest.CdpQuery);
                // Cancel and Release run together on the pump thread, after any work already
                // queued for this request.
                _wmQueuePump!.PostAction(new CdpOperationDelegate(() =>
                    {
                        cancelingCdpAsyncRequest.Cancel();
                        cancelingCdpAsyncRequest.Release();
                    }));
            }
        }

        /// <summary>
        /// Closes recordset
        /// </summary>
        /// <param name="recordset">The CDP recordset to close.</param>
        /// <param name="completeEventHandler"><see cref="EventHandler"/> that is invoked on close event.</param>
        /// <exception cref="ArgumentNullException"><paramref name="recordset"/> is <see langword="null"/>.</exception>
        public void CloseRecordset(ICdpRecordset recordset, EventHandler<RecordsetChangedEventArgs> completeEventHandler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(recordset, "recordset");
            QUAREVIAUtils.VerifyArgumentNotNull(completeEventHandler, "completeEventHandler");

            lock (_syncRoot)
            { 
                verifyIsNotClosed();

                Log.Debug("[CdpRequestManager.CloseRecordset] Post closing of a CDP recordset to a queue.");
                _wmQueuePump!.PostAction(new CdpOperationDelegate(() =>
                {
                    // The caller's handler is detached before Close so it does not see the change
                    // Close itself raises.
                    recordset!.RecordsetChanged -= completeEventHandler;
                    recordset.Close();
                }));
            }
        }

        /// <summary>
        /// Disconnects from a CDP server and releases the corresponding system resources.
        /// </summary>
        public void Close()
        {
            Log.Info("[CdpRequestManager.Close] Close connection to CDP server.");
            lock (_syncRoot)
            {
                // Pending timeouts are dropped first so none fire while the pump is being torn
                // down.
                _pendingRequestsStorage.Clear();

                // The close is queued when Open or Opening and runs only if the connection ended up
                // open; in Failed the connection was never opened, and Stop then runs queued items
                // including closeConnection before the stop action.
                if (_state == CdpRequestManagerState.Open || _state == CdpRequestManagerState.Opening)
                {
                    _wmQueuePump!.PostAction(new CdpOperationDelegate(() =>
                    {
                        if (_state == CdpRequestManagerState.Open)
                        {
                            closeConnection();
                        }
                    }));
                }

                if (_wmQueuePump != null)
                {
                    _wmQueuePump.Stop();

                    _wmQueuePump = null;
                }

                // The state is set to Close even if Stop timed out and aborted the thread.
                _state = CdpRequestManagerState.Close;
            }
        }

        #endregion

        #region Non public members

        // OleDb connection to the CDP server.
        private readonly ICdpConnection _cdpConnection;

        // The number of attempts to connect to the CDP backend in a row.
        private readonly int _reconnectionAttempts;

        // The period of time between attempts to connect to the CDP backend.
        private readonly TimeSpan _pauseBetweenReconnections;

        // The CDP backend connection string.
        private readonly string _cdpConnectionString;

        // Storage for requests which weren't completed during specified time period.
        private readonly PendingCallStorage _pendingRequestsStorage;

        // Timeout of a CDP request.
        private readonly TimeSpan _requestTimeout;

        // Data update notification mode.
        private readonly DataUpdateNotificationMode _dataUpdateNotificationMode;

        /// <summary>
        /// Tries to open connection with a CDP server.
        /// </summary>
        private void openConnection()
        {
            // the message queue ('WmQueuePump') object is created and the queue is pumping already
            Log.Info("[CdpRequestManager.openConnection] Open connection '{0}' to the CDP server...", _cdpConnectionString);

            // With _reconnectionAttempts = 3 and a 5 s pause this blocks the pump thread up to
            // three open timeouts plus 15 s; a sleep also follows the final failed try.
            for (int i = 0; i < _reconnectionAttempts; i++)
            {
                if (tryOpenConnection())
                {
                    // State becomes Open before the consolidation query is posted, because Execute
                    // rejects Close and would otherwise revive a Failed manager.
                    _state = CdpRequestManagerState.Open;

                    Log.Info("[CdpRequestManager.openConnection] Succeeded to open connection to CDP server.");

                    if (_dataUpdateNotificationMode is ConsolidateAndPeriodDataUpdateNotificationMode consolidateDataUpdateNotificationMode)
                    {
                        // Called from the pump thread, so the lock is re-entered and the
                        // consolidation request queues after everything already posted.
                        Execute(
                            ConsolidationMode.ConsolidationModeQuery.Build(consolidateDataUpdateNotificationMode.ConsolidationInterval),
                            onConsolidationRequestCompleted);
                    }

                    return;
                }

                Thread.Sleep(_pauseBetweenReconnections);
            }

            // Failed is left for reviveCdpConnectionIfNeeded; the next Execute triggers a full
            // close and reopen.
            _state = CdpRequestManagerState.Failed;

            Log.Error("[CdpRequestManager.openConnection] Failed to open connection to CDP server.");
        }

        /// <summary>
        /// Check if connection to CDP provider is opened.
        /// </summary>
        /// <returns><see langword="true"/> if connection is opened otherwise <see langword="false"/>.</returns>
        private bool tryOpenConnection()
        {
            try
            {
                _cdpConnection.Open(DATA_SOURCE, USER_ID, PASSWORD, _connectionTimeout, _memoryLimitation);
            }
            catch (InvalidOperationException e)
            {
                Log.Warn("[CdpRequestManager.tryOpenConnection] Failed to open connection. Error description - '{0}'", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes CDP server connection.
        /// </summary>
        private void closeConnection()
        {
            Log.Info("[CdpRequestManager.closeConnection] Close connection to CDP server...");

            _cdpConnection.Close();
            Log.Info("[CdpRequestManager.closeConnection] Connection is closed.");
        }

        /// <summary>
        /// Checks the current state of the manager. If the state is 'Failure' tries to reopen connection.
        /// </summary>
        private void reviveCdpConnectionIfNeeded()
        {
            if (_state != CdpRequestManagerState.Failed)
            {
                return;
            }

            Log.Info("[CdpRequestManager.reviveCdpConnectionIfNeeded] Try to revive CDP connection.");
            // Close stops the old pump thread; this must not run on the pump thread itself or Stop
            // would wait on its own thread.
            Close();
            Open();
        }

        /// <summary>
        /// Stops waiting request timeout. Detach to request resolution events.
        /// </summary>
        /// <param name="cdpAsyncRequest">The request.</param>
        private void stopWaitingForTimeout(ICdpAsyncRequest cdpAsyncRequest)
        {
            _pendingRequestsStorage.Remove(cdpAsyncRequest);

            // Unsubscribing here keeps a later completion or timeout from removing or releasing
            // the request twice.
            cdpAsyncRequest.ExecutionStarted -= onRequestExecutionStarted;
            cdpAsyncRequest.ExecutionCompleted -= onRequestExecutionCompleted;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles CDP request started event.
        /// </summary>
        /// <param name="sender"><see cref="ICdpAsyncRequest"/>. CDP request which has been started.</param>
        /// <param name="args">Unused arguments.</param>
        private void onRequestExecutionStarted(object? sender, EventArgs args)
        {
            // The timeout clock starts when execution starts on the pump thread, not when the
            // request is queued.
            _pendingRequestsStorage.Add(new PendingCall((ICdpAsyncRequest)sender!, _requestTimeout, onRequestTimeoutExpired));
        }

        /// <summary>
        /// Handles CDP request resolution completed. Detach from timeout handling. Releases CDP request.
        /// </summary>
        /// <param name="sender"><see cref="ICdpAsyncRequest"/>. CDP request which has been executed.</param>
        /// <param name="args">Unused arguments.</param>
        private void onRequestExecutionCompleted(object? sender, EventArgs args)
        {
            ICdpAsyncRequest request = (sender as ICdpAsyncRequest)!;
            stopWaitingForTimeout(request);

            // Release is queued rather than called, since this handler runs inside the request's
            // own completion callback.
            _wmQueuePump!.PostAction(new CdpOperationDelegate(request.Release));
        }

        /// <summary>
        /// Handles CDP request time out. In case the request is hung tries cancel it only if connection to CDP server is still opened.
        /// </summary>
        /// <param name="sender"><see cref="PendingCall"/>.</param>
        /// <param name="args">The <see cref="ServerTimeoutEventArgs"/> instance containing the event data. Contains a request timed info.</param>
        private void onRequestTimeoutExpired(object? sender, ServerTimeoutEventArgs args)
        {
            lock (_syncRoot)
            {
                // Timeouts are ignored unless Open; while Opening or after Close no SetTimedOut is
                // posted, and the request stays in storage until Close clears it.
                if (_state != CdpRequestManagerState.Open)
                {
                    return;
                }

                ICdpAsyncRequest request = (ICdpAsyncRequest)args.PendingCall.PendingObject;
                stopWaitingForTimeout(request);

                Log.Debug("[CdpRequestManager.onTimeoutExpired] Post handling of a CDP request timeout to a queue. '{0}'",
                          request.CdpQuery);
                _wmQueuePump!.PostAction(new CdpOperationDelegate(request.SetTimedOut));
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// Verifies if manager is in open state or connecting/reconnecting, but not in closed state yet.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Manager is in closed state.</exception>
        private void verifyIsNotClosed()
        {
            QUAREVIAUtils.Verify(_state != CdpRequestManagerState.Close, "The CDP request manager is closed.");
        }

        private void onConsolidationRequestCompleted(object? sender, CdpRecordsetResponseEventArgs args)
        {
            // This handler runs only in the consolidate mode, so the cast always succeeds.
            Log.Info("[CdpRequestManager.onConsolidationRequestCompleted] Succeeded to set consolidation mode. Consolidation mode interval is {0}",
                ((ConsolidateAndPeriodDataUpdateNotificationMode)_dataUpdateNotificationMode).ConsolidationInterval);
        }
    }
}
