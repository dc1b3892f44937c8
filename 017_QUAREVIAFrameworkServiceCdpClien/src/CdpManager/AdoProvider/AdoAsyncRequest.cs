/*
 * Runs one CDP query by opening an ADO recordset and turns its fetch-complete notification into
 * CdpRecordsetResponseEventArgs for the base class. On success the event carries an initialized
 * AdoRecordsetAdapter. On failure it carries an InvalidOperationException with the checker's last
 * error description. Progress state, the query text and completion reporting come from
 * CdpAsyncRequestBase. The AdoResponseChecker shared by the connection decides success from the
 * ADO status and error.
 */
using ADODB;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.CdpClient.Resources;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed partial class AdoAsyncRequest : CdpAsyncRequestBase
    {
        public AdoAsyncRequest(string cdpQuery, _Connection cdpConnection, AdoResponseChecker adoResponseChecker)
            : base(cdpQuery)
        {
            _cdpConnection = cdpConnection;
            _adoResponseChecker = adoResponseChecker;
        }

        /// <summary>
        /// A timeout after the request has finished is ignored. If the recordset can already move
        /// to its first row, the fetch-complete was never handled, and this is logged before the
        /// base marks the timeout.
        /// </summary>
        public override void SetTimedOut()
        {
            if (!IsInProgress)
            {
                return;
            }

            if (isFetchCompleteMissed())
            {
                Log.Error("[AdoAsyncRequest.SetTimedOut] Recordset fetch complete was missed. CDP request - '{0}'", CdpQuery);
            }
            base.SetTimedOut();
        }

        protected override void ExecuteRequest()
        {
            try
            {
                // Opens with a static, read-only cursor.
                _requestResultRecordset.Open(CdpQuery, _cdpConnection, CursorTypeEnum.adOpenStatic, LockTypeEnum.adLockReadOnly, -1);
            }
            catch (Exception exception)
            {
                // Any ADO failure is rethrown as InvalidOperationException with the original as
                // the inner exception.
                throw new InvalidOperationException("Can't open Ado recordset.", exception);
            }
        }

        protected override void CancelRequest()
        {
            _requestResultRecordset.Cancel();
        }

        void onFetchComplete(Error pError, ref EventStatusEnum adStatus, Recordset pRecordset)
        {
            // Notifications that arrive once the request is no longer in progress are dropped.
            if (!IsInProgress)
            {
                return;
            }

            // A mismatched recordset is only logged; processing continues with the field, not
            // pRecordset.
            if (_requestResultRecordset != pRecordset)
            {
                Log.Error("[AdoAsyncRequest.onFetchComplete] Incorrect recordset received.");
            }

            Log.Debug("[AdoAsyncRequest.onFetchComplete] Recordset fetch complete for request - '{0}'.", CdpQuery);
            CdpRecordsetResponseEventArgs eventArgs;
            if (_adoResponseChecker.Check(adStatus, pError))
            {
                var recordsetAdapter = new AdoRecordsetAdapter(_requestResultRecordset);
                recordsetAdapter.Initialize();

                eventArgs = new CdpRecordsetResponseEventArgs(recordsetAdapter);
            }
            else
            {
                eventArgs = new CdpRecordsetResponseEventArgs(
                    new InvalidOperationException(string.Format("Failed to execute CDP request - '{0}'. {1}", CdpQuery, _adoResponseChecker.LastErrorDescription)));
            }
            
            OnRequestExecutionCompleted(eventArgs);
            // Setting adStatusUnwantedEvent tells ADO not to raise this event again for this
            // recordset.
            adStatus = EventStatusEnum.adStatusUnwantedEvent;
        }

        bool isFetchCompleteMissed()
        {
            try
            {
                // If MoveFirst succeeds, rows are readable; any exception counts as not missed.
                _requestResultRecordset.MoveFirst();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        readonly _Connection _cdpConnection;
        readonly AdoResponseChecker _adoResponseChecker;

        Recordset _requestResultRecordset;
    }
}
