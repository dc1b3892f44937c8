/*
 * Exposes an OLE DB consumer rowset through ICdpRecordset and forwards its change notifications as
 * RecordsetChanged events with converted reasons. Initialize must be called before any events are
 * forwarded. Close unsubscribes and releases the rowset once. After Close, IsEmpty and GetData
 * fail verification, while IsCompleted reads the rowset's own flag.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OleDbConsumer;
using System;

namespace QUAREVIA.Framework.Service.CdpClient.CdpManager.OleDbProvider
{
    sealed class OleDbRowsetAdapter : ICdpRecordset
    {
        public OleDbRowsetAdapter(OleDbRowset rowset)
        {
            _rowset = rowset.EnsureArgumentNotNull("rowset");
            _isClosed = false;
        }

        public void Initialize()
        {
            // Without this call no RecordsetChanged events are raised; calling it twice subscribes
            // the handler twice.
            _rowset.RowsetChanged += rowsetChanged;
        }

        public event EventHandler<RecordsetChangedEventArgs> RecordsetChanged;

        public bool IsEmpty()
        {
            QUAREVIAUtils.Verify(!_isClosed, "Rowset has been already closed.");

            return _rowset.IsEmpty();
        }

        public Object[,] GetData()
        {
            QUAREVIAUtils.Verify(!_isClosed, "Rowset has been already closed.");

            return _rowset.GetAllRows();
        }

        public void Close()
        {
            // A second Close is logged and ignored, so the rowset is released at most once.
            if (_isClosed)
            {
                Log.Error("[OleDbRowsetAdapter.GetData] Rowset has been already closed.");
                return;
            }

            // The handler is detached before the rowset is released.
            _rowset.RowsetChanged -= rowsetChanged;
            OleDbRowset.Release(ref _rowset);
            _isClosed = true;
        }

        public bool IsCompleted()
        {
            return _rowset.IsCompleted;
        }

        void rowsetChanged(object sender, DataEventArgs<OleDbRowsetChangeReason> eventArgs)
        {
            RecordsetChanged.InvokeEventHandler(this, new RecordsetChangedEventArgs(convertToRecordsetChangeReason(eventArgs.Data)));
        }

        static RecordsetChangeReason convertToRecordsetChangeReason(OleDbRowsetChangeReason value)
        {
            switch (value)
            {
                case OleDbRowsetChangeReason.RowDeleted:
                    return RecordsetChangeReason.RowDeleted;
                case OleDbRowsetChangeReason.RowInserted:
                    return RecordsetChangeReason.RowInserted;
                case OleDbRowsetChangeReason.RowUpdated:
                    return RecordsetChangeReason.RowUpdated;
                case OleDbRowsetChangeReason.Unspecified:
                    return RecordsetChangeReason.Unspecified;
                // Unknown reasons are logged and reported as Unspecified instead of throwing.
                default:
                    Log.Error("[OleDbRowsetAdapter.convertToRecordsetChangeReason] Unsupported OleDb rowset change reason, value: {0}.", value);
                    return RecordsetChangeReason.Unspecified;
            }
        }

        OleDbRowset _rowset;
        bool _isClosed;
    }
}
