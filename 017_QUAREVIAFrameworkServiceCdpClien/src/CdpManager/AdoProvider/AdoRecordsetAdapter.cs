/*
 * Exposes an ADO recordset through ICdpRecordset. It offers an emptiness check, a full copy of the
 * rows as a two-dimensional array, and RecordsetChanged events converted from ADO record-change
 * notifications. IsCompleted always returns true; AdoAsyncRequest creates this adapter in its
 * fetch-complete handler. An error notification becomes an event that carries the error text
 * instead of a change reason.
 */
using ADODB;
using QUAREVIA.Framework.Core.Utility;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider
{
    sealed partial class AdoRecordsetAdapter : ICdpRecordset
    {
        public AdoRecordsetAdapter(Recordset recordset)
        {
            _recordset = recordset.EnsureArgumentNotNull("recordset");
        }

        public event EventHandler<RecordsetChangedEventArgs> RecordsetChanged;

        public bool IsEmpty()
        {
            try
            {
                // Moving the cursor and then testing BOF and EOF together detects an empty
                // recordset; this changes the cursor position. At BOF, which an empty recordset
                // already is, ADO raises an error for moving back, so the cursor stays there.
                if (!_recordset.BOF)
                {
                    _recordset.MovePrevious();
                }
                return _recordset.BOF && _recordset.EOF;
            }
            catch (Exception exception)
            {
                throw new InvalidOperationException("Can't determine if the rowset is empty or not.", exception);
            }
        }

        public Object[,] GetData()
        {
            try
            {
                // GetRows reads from the current position, so the cursor is rewound first.
                // int.MaxValue asks for every remaining row, and the returned array is indexed by
                // field first, then by row.
                _recordset.MoveFirst();
                return (Object[,])_recordset.GetRows(int.MaxValue, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
            }
            catch (Exception exception)
            {
                // Any ADO error here surfaces as InvalidOperationException with the original as
                // the inner exception.
                throw new InvalidOperationException("Data can't be provided from Ado recordset.", exception);
            }
        }

        public bool IsCompleted()
        {
            return true;
        }

        /// <summary>
        /// Returns the wrapped recordset reference itself.
        /// </summary>
        internal Recordset GetInternalRecordset()
        {
            return _recordset;
        }

        void onRecordChangeComplete(EventReasonEnum adReason, Error pError, ref EventStatusEnum adStatus,
                                          Recordset pRecordset)
        {
            // Any status other than adStatusErrorsOccurred is reported as a change with a mapped
            // reason. On error the event carries the error text, or the default CDP error text
            // when pError is null.
            if (adStatus != EventStatusEnum.adStatusErrorsOccurred)
            {
                RecordsetChangeReason eventArgs = convertToRowsetChangeReason(adReason);
                RecordsetChanged.InvokeEventHandler(this, new RecordsetChangedEventArgs(eventArgs));
            }
            else
            {
                RecordsetChanged.InvokeEventHandler(this, new RecordsetChangedEventArgs(AdoErrorConverter.ToString(pError)));
            }
        }

        /// <summary>
        /// Update, delete and add-new map directly; every other ADO reason becomes Unspecified.
        /// </summary>
        static RecordsetChangeReason convertToRowsetChangeReason(EventReasonEnum adoReason)
        {
            switch (adoReason)
            {
                case EventReasonEnum.adRsnUpdate:
                    return RecordsetChangeReason.RowUpdated;
                case EventReasonEnum.adRsnDelete:
                    return RecordsetChangeReason.RowDeleted;
                case EventReasonEnum.adRsnAddNew:
                    return RecordsetChangeReason.RowInserted;
                default:
                    return RecordsetChangeReason.Unspecified;
            }
        }

        readonly Recordset _recordset;
    }
}
