using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Communication;


namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    /// <summary>
    /// Represents a generic async request to a CDP server.
    /// </summary>
    internal abstract class CdpAsyncRequestBase : ICdpAsyncRequest
    {
        #region Fields

        // CDP query to execute
        private readonly string _cdpQuery;

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="CdpAsyncRequestBase"/> class.
        /// </summary>
        /// <param name="cdpQuery">The cdp query to execute.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cdpQuery"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="cdpQuery"/> is empty.</exception>
        protected CdpAsyncRequestBase(string cdpQuery)
        {
            // The query is kept for logging, error messages and CreateRequest in subclasses, so it
            // must be non-empty from the start.
            _cdpQuery = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(cdpQuery, "cdpQuery");
            IsInProgress = false;
        }

        #region ICdpAsyncRequest Members

        /// <summary>
        /// Gets the cdp query.
        /// </summary>
        /// <value>The cdp query.</value>
        public string CdpQuery
        {
            get { return _cdpQuery; }
        }

        /// <summary>
        /// Occurs when request execution started.
        /// </summary>
        public event EventHandler<EventArgs>? ExecutionStarted;


        /// <summary>
        /// Occurs when request execution complete.
        /// </summary>
        public event EventHandler<CdpRecordsetResponseEventArgs>? ExecutionCompleted;

        /// <summary>
        /// Executes request.
        /// </summary>
        public void Execute()
        {
            // A second Execute on a running request is only logged and ignored; Release is what
            // clears the flag so the object could run again.
            if (IsInProgress)
            {
                Log.Error("[CdpAsyncRequestBase.Execute] The CDP request has been already started.");
                return;
            }

            IsInProgress = true;
            Log.Debug("[CdpAsyncRequestBase.Execute] Execute CDP request - '{0}'.", _cdpQuery);

            // ExecutionStarted fires before InitializeRequest, so a listener that starts a timeout
            // clock counts initialization time too.
            EventsHelper.InvokeEventHandler(ExecutionStarted, this, EventArgs.Empty);

            // An InvalidOperationException from setup or execution is reported through
            // ExecutionCompleted rather than thrown, so the caller's handler still gets exactly
            // one completion; any other exception is logged and rethrown to the thread running
            // Execute.
            try
            {
                InitializeRequest();
                ExecuteRequest();
            }
            catch (InvalidOperationException e)
            {
                CdpRecordsetResponseEventArgs eventArgs = new CdpRecordsetResponseEventArgs(
                    new InvalidOperationException(
                        String.Format("Failed to open recordset for request - '{0}'.", _cdpQuery), e));
                
                OnRequestExecutionCompleted(eventArgs);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to open recordset for request - '{0}'.", _cdpQuery);
                throw;
            }
        }

        /// <summary>
        /// Cancels request execution.
        /// </summary>
        public void Cancel()
        {
            // Cancelling a request that never started or was already released does nothing.
            if (!IsInProgress)
            {
                return;
            }

            Log.Info("[CdpAsyncRequestBase.Cancel] Cancel in progress CDP request - '{0}'.", _cdpQuery);
            CancelRequest();
        }

        /// <summary>
        /// Releases request and its internal data.
        /// </summary>
        public void Release()
        {
            ReleaseRequest();
            IsInProgress = false;
        }

        /// <summary>
        /// Sets the timed out state for a CDP request that is currently being executed.
        /// </summary>
        public virtual void SetTimedOut()
        {
            // Only a running request reports a timeout; after Release a late timeout is dropped.
            if (!IsInProgress)
            {
                return;
            }

            CdpRecordsetResponseEventArgs eventArgs = new CdpRecordsetResponseEventArgs(
                    new TimeoutException(
                        String.Format("Failed to execute CDP request - '{0}'. Timeout expired.", _cdpQuery)));

            // This completion carries a TimeoutException; a provider completion arriving
            // afterwards can still fire the event again while IsInProgress stays true.
            OnRequestExecutionCompleted(eventArgs);
        }

        #endregion

        #region IIdentifiable Members

        /// <summary>
        /// Gets the object's key.
        /// </summary>
        /// <returns>The object's key.</returns>
        /// <remarks><para>The key object is used on the events routing. <see cref="IIdentifiable.GetKey"/> method
        /// and all returned objects should have correct implementations of <see cref="Object.Equals(object)"/>
        /// and <see cref="Object.GetHashCode"/> methods.</para></remarks>
        public object GetKey()
        {
            // The request itself is the key, so routing relies on reference identity unless a
            // subclass overrides Equals and GetHashCode.
            return this;
        }

        #endregion
    
        #region Non public members

        /// <summary>
        /// Gets or sets value indicating whether request is in progress.
        /// </summary>
        protected bool IsInProgress { get; set; }

        /// <summary>
        /// Performs initialization in the OleDB dependent realization.
        /// </summary>
        protected abstract void InitializeRequest();

        /// <summary>
        /// Executes OleDB specific request.
        /// </summary>
        protected abstract void ExecuteRequest();

        /// <summary>
        /// Cancels OleDB specific request. Does not release allocated resources.
        /// </summary>
        protected abstract void CancelRequest();

        /// <summary>
        /// Releases OleDB specific request. Makes sure internal request object is released.
        /// </summary>
        protected abstract void ReleaseRequest();

        /// <summary>
        /// Fires ExecutionCompleted event.
        /// </summary>
        /// <param name="cdpResponseEventArgs">The <see cref="CdpRecordsetResponseEventArgs"/> instance containing
        /// the event data.</param>
        protected void OnRequestExecutionCompleted(CdpRecordsetResponseEventArgs cdpResponseEventArgs)
        {
            EventsHelper.InvokeEventHandler(ExecutionCompleted, this, cdpResponseEventArgs);
        }

        #endregion
    }
}
