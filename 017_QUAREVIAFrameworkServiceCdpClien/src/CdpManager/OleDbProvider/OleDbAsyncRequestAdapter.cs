/*
 * Wraps a provider-level OleDb request in the lifecycle of CdpAsyncRequestBase. InitializeRequest
 * takes the already opened OleDb connection from the connection adapter, creates the provider
 * request for CdpQuery and subscribes to its completion and low-resource events. ExecuteRequest,
 * CancelRequest and ReleaseRequest forward to that request. On completion, a successful result
 * rowset is wrapped in an OleDbRowsetAdapter and reported through the base completion event; a
 * failure releases the rowset and reports an InvalidOperationException instead. Low-resource
 * notices are logged with process memory info and sent on as a system message.
 */
using System;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClient.Resources;
using QUAREVIA.Framework.Service.OleDbConsumer;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.OleDbProvider
{
    /// <summary>
    /// Adapts <see cref="OleDbAsyncRequest"/> to a <see cref="ICdpAsyncRequest"/> interface.
    /// </summary>
    internal sealed class OleDbAsyncRequestAdapter : CdpAsyncRequestBase
    {
        private readonly ISystemMessageSender _systemMessageSender;
        private readonly OleDbConnectionAdapter _connectionAdapter;
        /// <summary>
        /// Assigned only in InitializeRequest and reset through OleDbAsyncRequest.Release by
        /// reference; null means not created yet or already released.
        /// </summary>
        private OleDbAsyncRequest? _request;

        /// <summary>
        /// Initializes a new instance of the <see cref="OleDbAsyncRequestAdapter"/> class.
        /// </summary>
        /// <param name="connectionAdapterAdapter">Connection to a CDP server.</param>
        /// <param name="query">The request to execute.</param>
        /// <param name="systemMessageSender">The <see cref="ISystemMessageSender"/>.</param>
        public OleDbAsyncRequestAdapter(OleDbConnectionAdapter connectionAdapterAdapter, string query, ISystemMessageSender systemMessageSender) : base(query)
        {
            _connectionAdapter = QUAREVIAUtils.EnsureValueNotNull(connectionAdapterAdapter, "connectionAdapter");
            _systemMessageSender = QUAREVIAUtils.EnsureValueNotNull(systemMessageSender, "systemMessageSender");
        }

        #region Overrides

        protected override void InitializeRequest()
        {
            OleDbConnection? connection = _connectionAdapter.GetInternalOleDbConnection();
            // Verify raises InvalidOperationException, which the base Execute turns into a failed
            // completion event rather than an exception for the caller.
            QUAREVIAUtils.Verify(connection != null,
                "connection to OleDb Provider can't be null, connection to OleDb provider should be opened at this time.");

            OleDbAsyncRequest? request = connection!.CreateRequest(CdpQuery);
            QUAREVIAUtils.Verify(request != null, "Can't create OleDb Provider request.");

            // Both handlers are attached before the request is stored so that releaseRequest can
            // detach exactly these two.
            request.ExecutionCompleted += onRequestExecutionCompleted;
            request.LowResourcesDetected += onLowResourcesDetected;
            
            _request = request;
        }

        protected override void ExecuteRequest()
        {
            _request!.Execute();
        }

        protected override void CancelRequest()
        {
            try
            {
                // The null check makes a cancel before initialization or after release a no-op.
                // Provider errors are only logged, so the manager's queued Release after Cancel
                // still runs.
                _request?.Cancel();
            }
            catch (InvalidOperationException e)
            {
                Log.Error("[OleDbAsyncRequestAdapter.CancelRequest] Can't cancel CDP request.", e);
            }
        }

        protected override void ReleaseRequest()
        {
            releaseRequest();
        }

        #endregion

        #region Non public members

        private void releaseRequest()
        {
            if (_request == null)
            {
                // Both the completion path and the manager's cancel path queue a Release, so a
                // second call ends here with only a log entry.
                Log.Error("[OleDbAsyncRequestAdapter.releaseRequest] CDP request has been already released.");
                return;
            }

            _request.LowResourcesDetected -= onLowResourcesDetected;
            _request.ExecutionCompleted -= onRequestExecutionCompleted;
            
            // Handlers are detached first so the released provider request can no longer call back
            // into this adapter.
            OleDbAsyncRequest.Release(ref _request!);
        }

        #endregion

        #region Event Handlers

        private void onLowResourcesDetected(object? sender, EventArgs eventArgs)
        {
            Log.Info("[OleDbAsyncRequestAdapter.onLowResourcesDetected] Low resources are detected by the OleDbProvider. Process memory info: {0}",
                MemoryMonitor.GetProcessMemoryInfo());

            _systemMessageSender.Send(CdpErrors.LowMemoryResources);
        }

        /// <summary>
        /// Fires ExecutionCompleted event. Creates <see cref="OleDbRowsetAdapter"/> if request execution resolution is successful.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="eventArgs">The request resolution data.</param>
        private void onRequestExecutionCompleted(object? sender, OleDbRequestResolutionEventArgs eventArgs)
        {
            // The base Release clears IsInProgress, so completions arriving after release are
            // dropped.
            if (!IsInProgress)
            {
                Log.Warn("[OleDbAsyncRequestAdapter.onRequestExecutionCompleted] Execution completed event fired while request is not executed.");
                return;
            }

            CdpRecordsetResponseEventArgs cdpResponseEventArgs;

            if (eventArgs.ResolutionState == OleDbRequestResolutionState.Success)
            {
                OleDbRowsetAdapter adapter = new OleDbRowsetAdapter(eventArgs.ResultRowset);
                adapter.Initialize();
                cdpResponseEventArgs = new CdpRecordsetResponseEventArgs(adapter);
            }
            else
            {
                OleDbRowset rowset = eventArgs.ResultRowset;
                // No adapter takes ownership of a failed result, so its rowset is released here.
                OleDbRowset.Release(ref rowset);

                cdpResponseEventArgs = new CdpRecordsetResponseEventArgs(new InvalidOperationException("Request execution failed."));
            }
            
            // Raises the base ExecutionCompleted; the request manager's handler then stops timeout
            // tracking and queues Release.
            OnRequestExecutionCompleted(cdpResponseEventArgs);
        }

        #endregion
    }
}
