using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderEnums;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderInterfaces;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderStructs;
using System;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    /// <summary>
    /// This class implements required interfaces and represents the asynchronous request created by OleDbConnection.
    /// </summary>
    public sealed class OleDbAsyncRequest : IDBAsynchNotify, IRowsetNotify
    {
        #region Public methods

        /// <summary>
        /// The method creates a new instance of OleDbAsyncRequest class.
        /// </summary>
        /// <param name="commandCreator">Underlying OLE DB command creator implementation.</param>
        /// <param name="query">Asynchronous request query.</param>
        /// <returns>An instance of OleDbAsyncRequest class.</returns>
        internal static OleDbAsyncRequest Create(IDBCreateCommand commandCreator, string query)
        {
            // The creator RCW is wrapped again with the flag set, so this request owns its own
            // reference and can release it independently of the connection.
            RcwProxy commandCreatorRcw = OleDbRcwProxyUtility.CreateCommandCreatorRcw(commandCreator, true);
            if (commandCreatorRcw == null) 
            {
                Log.Error($"[{nameof(OleDbAsyncRequest)}.{nameof(Create)}] RCW proxy for {nameof(IDBCreateCommand)} can't be created.");
                return null;
            }

            // Create a new request.
            OleDbAsyncRequest request;
            try
            {
                request = new OleDbAsyncRequest(commandCreatorRcw, query);
            }
            catch(ArgumentException e)
            {
                Log.Error(e, $"[{nameof(OleDbAsyncRequest)}.{nameof(Create)}] {nameof(OleDbAsyncRequest)} can't be created.");
                return null;
            }

            // Initialize the request.
            try
            {
                request.initialize();
            }
            catch(InvalidOperationException e)
            {
                Log.Error(e, $"[{nameof(OleDbAsyncRequest)}.{nameof(Create)}] {nameof(OleDbAsyncRequest)} can't be initialized.");
                // Release also frees the creator and command RCWs that were acquired before
                // initialization failed.
                Release(ref request);
                return null;
            }

            return request;
        }

        /// <summary>
        /// The method releases the specified OleDbAsyncRequest instance.
        /// </summary>
        /// <param name="request">OleDbAsyncRequest to release.</param>
        public static void Release(ref OleDbAsyncRequest request)
        {
            if (request == null)
            {
                return;
            }

            // The sinks are unadvised before the rowset is released. The reverse order would leave
            // the provider holding references to this object through a rowset that no longer
            // exists.
            request.release();
            request = null;
        }

        /// <summary>
        /// This event is raised when asynchronous request execution started.
        /// </summary>
        public event EventHandler ExecutionStarted;

        /// <summary>
        /// This event is raised when request execution ends, either successfully or not.
        /// </summary>
        public event EventHandler<OleDbRequestResolutionEventArgs> ExecutionCompleted;

        /// <summary>
        /// This event is raised when the OLE DB provider detects low memory, plans to pause an asynchronous operation, or for other low resource occurrences.
        /// </summary>
        public event EventHandler LowResourcesDetected;

        /// <summary>
        /// This method starts an asynchronous operation.
        /// </summary>
        public void Execute()
        {
            // ExecutionStarted is raised before any provider call, so a handler can see it even
            // when Execute then throws from one of the Verify checks.
            EventsHelper.InvokeEventHandler(ExecutionStarted, this, EventArgs.Empty);

            QUAREVIAUtils.Verify(_commandRcw != null, $"{nameof(this._commandRcw)} is null.");
            IntPtr affectedRows = IntPtr.Zero;
            Guid rowsetInterfaceId = typeof(IRowset).GUID;
            ICommandText commandText = _commandRcw.GetInterface<ICommandText>();
            IntPtr paramsBuffer;
            object rowsetUnk;
            // Execute is called with no parameters and an IRowset interface id; the only accepted
            // outcome is DB_S_ASYNCHRONOUS, so a provider that finishes the command in the
            // ordinary synchronous way fails the Verify and throws.
            OleDbHResult result = commandText.Execute(affectedRows, ref rowsetInterfaceId, IntPtr.Zero, out paramsBuffer, out rowsetUnk);
            QUAREVIAUtils.Verify(result == OleDbHResult.DB_S_ASYNCHRONOUS, $"{nameof(ICommandText)}.{nameof(ICommandText.Execute)} failed, HRESULT: {result}.");
            RcwProxy rowset = OleDbRcwProxyUtility.CreateRowsetRcw(rowsetUnk);
            QUAREVIAUtils.Verify(rowset != null, $"Cannot create the RcwProxy for OleDb rowset.");
            _rowsetRcw = rowset;

            // return if asynch execution has finished synchronously.
            if (processFastCompletion(_rowsetRcw))
            {
                return;
            }

            // Subscribe to the event sinks.
            QUAREVIAUtils.Verify(_rowsetRcw != null, $"{nameof(this._rowsetRcw)} is null.");
            // The cookie is written directly into the field, so release can unadvise even when the
            // second advise throws.
            QUAREVIAUtils.Verify(OleDbUtility.AdviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(), typeof(IDBAsynchNotify).GUID, this, out _dbAsyncNotifyCookie), $"Can't subscribe to {nameof(IDBAsynchNotify)} notification.");
            QUAREVIAUtils.Verify(OleDbUtility.AdviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(), typeof(IRowsetNotify).GUID, this, out _rowsetNotifyCookie), $"Can't subscribe to {nameof(IRowsetNotify)} notification.");
        }

        /// <summary>
        /// This method cancels an asynchronous operation on the current chapter of the asynchronous OLE DB object, as well as on any child chapters.
        /// </summary>
        public void Cancel()
        {
            // Cancel before Execute, or after Release, does nothing.
            if (_rowsetRcw == null)
            {
                return;
            }

            // DB_NULL_HCHAPTER together with operation 0 aborts the whole rowset population. The
            // result is delivered asynchronously through OnStop or OnProgress, not from this call.
            OleDbHResult result = _rowsetRcw.GetInterface<IDBAsynchStatus>().Abort(OleDbProviderConsts.DB_NULL_HCHAPTER, 0);
            if (result != OleDbHResult.S_OK)
            {
                Log.Error($"[{nameof(OleDbAsyncRequest)}.{nameof(Cancel)}] {nameof(IDBAsynchStatus)}.{nameof(IDBAsynchStatus.Abort)} failed, HRESULT: {result}.");
            }
        }

        #endregion

        #region IDBAsynchNotify implementation

        /// <summary>
        /// This method notifies a consumer when a provider is running low on controlled resources such as memory.
        /// </summary>
        /// <param name="dwReserved">Reserved.</param>
        /// <returns>Indication whether the provider was successful in handling the OnLowResource event.</returns>
        OleDbHResult IDBAsynchNotify.OnLowResource(uint dwReserved)
        {
            EventsHelper.InvokeEventHandler(LowResourcesDetected, this, EventArgs.Empty);
            return OleDbHResult.S_OK;
        }

        /// <summary>
        /// This method provides progress notifications for an asynchronous operation.
        /// </summary>
        /// <param name="hChapter">Handle to the chapter for which progress is being reported.</param>
        /// <param name="eOperation">Flag indicating the operation that is progressing.</param>
        /// <param name="ulProgress">Amount of the operation that has currently completed.</param>
        /// <param name="ulProgressMax">Total amount of the operation that will be completed.</param>
        /// <param name="eAsynchPhase">Current phase of the asynchronous operation.</param>
        /// <param name="pwszStatusText">Pointer to a status string.</param>
        /// <returns>Indication whether the provider can continue the asynchronous operation.</returns>
        OleDbHResult IDBAsynchNotify.OnProgress(IntPtr hChapter, uint eOperation, uint ulProgress, uint ulProgressMax, uint eAsynchPhase, string pwszStatusText)
        {
            if (string.IsNullOrEmpty(pwszStatusText) == false)
            {
                // Every non-empty status text is logged at error level, including ordinary
                // progress.
                Log.Error($"[{nameof(OleDbAsyncRequest)}.{nameof(IDBAsynchNotify.OnProgress)}] Asynchronous operation progress state: {pwszStatusText}.");
            }

            // An abort phase during progress is reported as Fail, not Cancelled. OnStop can still
            // report its own state afterwards, so handlers may see ExecutionCompleted twice.
            if (eAsynchPhase == OleDbProviderConsts.DB_ASYNCHPHASE_ABORT)
            {
                EventsHelper.InvokeEventHandler(ExecutionCompleted, this, new OleDbRequestResolutionEventArgs(OleDbRequestResolutionState.Fail, null));
            }

            return OleDbHResult.S_OK;
        }

        /// <summary>
        /// This method reports the reason an asynchronous method call stopped processing and supplies the status code of the operation.
        /// </summary>
        /// <param name="hChapter">Handle to the chapter on which the asynchronous operation completed.</param>
        /// <param name="eOperation">Flag indicating the operation on which processing completed.</param>
        /// <param name="hrStatus">status of the asynchronous method call.</param>
        /// <param name="pwszStatusText">status string for the provider.</param>
        /// <returns>Indication whether the provider can continue the asynchronous operation.</returns>
        OleDbHResult IDBAsynchNotify.OnStop(IntPtr hChapter, uint eOperation, int hrStatus, string pwszStatusText)
        {
            OleDbRequestResolutionState resolutionState = OleDbUtility.ConvertToOleDbRequestResolutionState(hrStatus);

            // A non-null rowset means ExecutionCompleted was already raised from OnRowChange, the
            // first row arriving under background population. Only the final status is forwarded
            // to the rowset, so handlers are not notified twice.
            if (_oleDbRowset != null) // ExecutionCompleted has been raised already in this case.
            {
                if (resolutionState == OleDbRequestResolutionState.Success)
                {
                    ((IDBAsynchNotify)_oleDbRowset).OnStop(hChapter, eOperation, hrStatus, pwszStatusText);
                    Log.Info($"[{nameof(OleDbAsyncRequest)}.{nameof(IDBAsynchNotify.OnStop)}] Request execution completed successfully for query: {_query}.");
                }

                // DB_S_UNWANTEDOPERATION tells the provider that no more OnStop calls are wanted
                // for this operation. Unadvising is left to release.
                return OleDbHResult.DB_S_UNWANTEDOPERATION;
            }

            if (resolutionState == OleDbRequestResolutionState.Success)
            {
                // The rowset wrapper is created only on success. On failure or cancellation
                // ExecutionCompleted carries a null rowset.
                _oleDbRowset = OleDbRowset.Create(_rowsetRcw.GetInterface<IRowset>());
                ((IDBAsynchNotify)_oleDbRowset).OnStop(hChapter, eOperation, hrStatus, pwszStatusText);
                Log.Info($"[{nameof(OleDbAsyncRequest)}.{nameof(IDBAsynchNotify.OnStop)}] Request execution completed successfully for query: {_query}.");
            }
            else
            {
                string message = $"[{nameof(OleDbAsyncRequest)}.{nameof(IDBAsynchNotify.OnStop)}] Status: {hrStatus}, statusText: {pwszStatusText}.";
                // Resolution states other than Fail, OutOfMemory and Cancelled are not logged
                // here, but they still reach ExecutionCompleted.
                if (resolutionState == OleDbRequestResolutionState.Fail || resolutionState == OleDbRequestResolutionState.OutOfMemory)
                {
                    Log.Error(message);
                }
                else if (resolutionState == OleDbRequestResolutionState.Cancelled)
                {
                    Log.Debug(message);
                }
            }

            EventsHelper.InvokeEventHandler(ExecutionCompleted, this, new OleDbRequestResolutionEventArgs(resolutionState, _oleDbRowset));

            // Unsubscribe from the advise sinks and notifiers.
            return OleDbHResult.DB_S_UNWANTEDOPERATION;
        }

        #endregion IDBAsynchNotify implementation

        #region IRowsetNotify implementation

        /// <summary>
        /// This method notifies the consumer that one or more column values in the rowset have changed.
        /// </summary>
        /// <param name="rowset">Pointer to the row set.</param>
        /// <param name="hRow">Handle to the row that is added to the rowset.</param>
        /// <param name="cColumns">Number of columns changed.</param>
        /// <param name="rgColumns">An array that specifies the ordinal positions of the changed columns.</param>
        /// <param name="dbReason">Reason that triggered the notification.</param>
        /// <param name="eventPhase">Phase of field change.</param>
        /// <param name="fCantDeny">Indication whether the notification can be denied.</param>
        /// <returns>A status code indicating how the notification was received.</returns>
        OleDbHResult IRowsetNotify.OnFieldChange(IRowset rowset, int hRow, int cColumns, int[] rgColumns, int dbReason, int eventPhase, int fCantDeny)
        {
            // The provider passes the rowset as a new reference to each notification, and it is
            // released at once because these notifications are not used. DB_S_UNWANTEDOPERATION
            // asks the provider to stop sending them.
            RcwProxy.Release(rowset);
            return OleDbHResult.DB_S_UNWANTEDOPERATION;
        }

        /// <summary>
        /// This method notifies the consumer that one or more rows have been deleted or added to the rowset.
        /// </summary>
        /// <param name="rowset">Pointer to the row set being changed by the provider.</param>
        /// <param name="cRows">Number of rows added to the rowset.</param>
        /// <param name="rghRows">Pointer to an array of handles to the rows that are added to the rowset.</param>
        /// <param name="dbReason">Reason that triggered the notification.</param>
        /// <param name="eventPhase">Phase of the row change.</param>
        /// <param name="fCantDeny">Indication whether the notification can be denied.</param>
        /// <returns>A status code indicating how the notification was received.</returns>
        OleDbHResult IRowsetNotify.OnRowChange(IRowset rowset, int cRows, int[] rghRows, int dbReason, int eventPhase, int fCantDeny)
        {
            RcwProxy.Release(rowset);

            // Only the first row change creates the rowset and raises Success. Later row changes
            // are ignored, and the rest of the population is reported through the rowset's own
            // OnStop.
            if (_oleDbRowset != null)
            {
                return OleDbHResult.DB_S_UNWANTEDOPERATION;
            }

            // _rowsetRcw is set in Execute before the sinks are advised, so it is non-null
            // whenever this notification can arrive.
            _oleDbRowset = OleDbRowset.Create(_rowsetRcw.GetInterface<IRowset>());
            EventsHelper.InvokeEventHandler(ExecutionCompleted, this, new OleDbRequestResolutionEventArgs(OleDbRequestResolutionState.Success, _oleDbRowset));
            return OleDbHResult.DB_S_UNWANTEDOPERATION;
        }

        /// <summary>
        /// This method notifies the consumer that some change, having nothing to do with a column of row, has occurred in the rowset.
        /// </summary>
        /// <param name="rowset">Pointer to the row set.</param>
        /// <param name="dbReason">Reason that triggered the notification.</param>
        /// <param name="eventPhase">Phase of the rowset change.</param>
        /// <param name="fCantDeny">Indication whether the notification can be denied.</param>
        /// <returns>A status code indicating how the notification was received.</returns>
        OleDbHResult IRowsetNotify.OnRowsetChange(IRowset rowset, int dbReason, int eventPhase, int fCantDeny)
        {
            RcwProxy.Release(rowset);
            return OleDbHResult.DB_S_UNWANTEDOPERATION;
        }

        #endregion IRowsetNotify implementation

        #region Private methods

        private OleDbAsyncRequest(RcwProxy commandCreatorRcw, string query)
        {
            _commandCreatorRcw = QUAREVIAUtils.EnsureArgumentNotNull(commandCreatorRcw, nameof(commandCreatorRcw));
            _query = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(query, nameof(query));
        }

        private void initialize()
        {
            // The command text must be set before the properties, and both must be set before
            // Execute.
            IDBCreateCommand commandCreator = _commandCreatorRcw.GetInterface<IDBCreateCommand>();
            Guid cmdInterfaceId = typeof(ICommand).GUID;
            object commandUnk;
            OleDbHResult result = commandCreator.CreateCommand(null, ref cmdInterfaceId, out commandUnk);
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, $"{nameof(IDBCreateCommand)}.{nameof(IDBCreateCommand.CreateCommand)} failed, HRESULT: {result}.");

            RcwProxy commandRcw = OleDbRcwProxyUtility.CreateCommandRcw(commandUnk);
            QUAREVIAUtils.Verify(commandRcw != null, $"Cannot create the RcwProxy for OleDb command.");
            _commandRcw = commandRcw;

            Guid propSetId = OleDbProviderConsts.DBGUID_DEFAULT;
            result = _commandRcw.GetInterface<ICommandText>().SetCommandText(ref propSetId, _query);
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, $"{nameof(ICommandText)}.{nameof(ICommandText.SetCommandText)} failed, HRESULT: {result}.");

            setProperties();
        }

        private void release()
        {
            if (_rowsetRcw != null)
            {
                if (_dbAsyncNotifyCookie != 0)
                {
                    OleDbUtility.UnadviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(), typeof(IDBAsynchNotify).GUID, _dbAsyncNotifyCookie);
                }
                _dbAsyncNotifyCookie = 0;

                if (_rowsetNotifyCookie != 0)
                {
                    OleDbUtility.UnadviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(), typeof(IRowsetNotify).GUID, _rowsetNotifyCookie);
                }
                _rowsetNotifyCookie = 0;

                _rowsetRcw.Release();
                _rowsetRcw = null;
            }

            if (_commandRcw != null)
            {
                _commandRcw.Release();
                _commandRcw = null;
            }

            if (_commandCreatorRcw != null)
            {
                _commandCreatorRcw.Release();
                _commandCreatorRcw = null;
            }
        }

        private void setProperties()
        {
            tagDBPROP[] paramProperties = initializeProperties();
            tagDBPROPIDSET propertySet = new tagDBPROPIDSET();
            try
            {
                propertySet = OleDbUtility.InitializePropertySet(OleDbProviderConsts.DBPROPSET_ROWSET, paramProperties);

                OleDbHResult setPropertiesResult = _commandRcw.GetInterface<ICommandProperties>().SetProperties(1, ref propertySet);
                QUAREVIAUtils.Verify(setPropertiesResult == OleDbHResult.S_OK, $"{nameof(ICommandProperties)}.{nameof(ICommandProperties.SetProperties)} failed, HRESULT: {setPropertiesResult}.");
            }
            finally
            {
                // ReleasePropertySet runs even when SetProperties fails, so the native property
                // buffers are freed on every path.
                OleDbUtility.ReleasePropertySet(ref propertySet);
            }
        }

        private static tagDBPROP[] initializeProperties()
        {
            // Setting DBPROP_ROWSET_ASYNCH to background population makes Execute return before
            // the rowset is fully populated.
            const int DBPROP_ROWSET_ASYNCH = 0x10A;
            const int DBPROPVAL_ASYNCH_BACKGROUNDPOPULATION = 8;

            // Request background population of the rowset.
            tagDBPROP rowsetAsynchProperty = OleDbUtility.InitializeProperty(DBPROP_ROWSET_ASYNCH, DBPROPVAL_ASYNCH_BACKGROUNDPOPULATION);
            return new tagDBPROP[] { rowsetAsynchProperty };
        }

        private bool processFastCompletion(RcwProxy rowset)
        {
            IDBAsynchStatus asynchStatus = rowset.GetInterface<IDBAsynchStatus>();
            QUAREVIAUtils.Verify(asynchStatus != null, $"{nameof(ICommandText)}.{nameof(ICommandText.Execute)} failed, the returned object doesn't realize {nameof(IDBAsynchStatus)}.");
            uint ulProgress = 0, ulProgressMax = 0, eAsynchPhase = 0;
            // The status text pointer is passed as zero, so no string is returned and none needs
            // to be freed.
            OleDbHResult hrStatus = asynchStatus.GetStatus(OleDbProviderConsts.DB_NULL_HCHAPTER, 0, ref ulProgress, ref ulProgressMax, ref eAsynchPhase, /* ppwszStatusText */IntPtr.Zero);

            if (eAsynchPhase == OleDbProviderConsts.DB_ASYNCHPHASE_COMPLETE)
            {
                ((IDBAsynchNotify)this).OnStop(IntPtr.Zero, 0, (int)hrStatus, string.Empty);
                Log.Info($"[{nameof(OleDbAsyncRequest)}.ProcessFastCompletion] Request execution was completed synchronously for query: {_query}.");
                return true;
            }
            else if (eAsynchPhase == OleDbProviderConsts.DB_ASYNCHPHASE_ABORT)
            {
                ((IDBAsynchNotify)this).OnProgress(IntPtr.Zero, 0, 0, 0, OleDbProviderConsts.DB_ASYNCHPHASE_ABORT, string.Empty);
                Log.Info($"[{nameof(OleDbAsyncRequest)}.ProcessFastCompletion] Request execution was cancelled synchronously for query: {_query}.");
                return true;
            }

            return false;
        }

        #endregion

        #region Private fields

        private readonly string _query;
        private RcwProxy _commandCreatorRcw;
        private RcwProxy _commandRcw;
        private RcwProxy _rowsetRcw;
        private OleDbRowset _oleDbRowset;
        private int _dbAsyncNotifyCookie;
        private int _rowsetNotifyCookie;

        #endregion
    }
}
