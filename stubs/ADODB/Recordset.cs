// Replacement of ADODB, Microsoft's record-set library (what part 017 calls). A recordset holds the rows
// its provider gives it and walks them with a cursor: before the first row is BOF, after the last is EOF,
// and an empty recordset is both. It reports the end of the fetch and each later change of its rows
// through events.
using System;
using System.Collections.Generic;

namespace ADODB
{
    /// <summary>Handler of the end of a recordset's fetch.</summary>
    public delegate void FetchCompleteEventHandler(Error pError, ref EventStatusEnum adStatus, Recordset pRecordset);

    /// <summary>Handler of a change of a recordset's row.</summary>
    public delegate void RecordChangeCompleteEventHandler(EventReasonEnum adReason, Error pError,
        ref EventStatusEnum adStatus, Recordset pRecordset);

    /// <summary>Rows of a command, with a cursor.</summary>
    public class Recordset
    {
        private readonly object _syncRoot = new object();
        private readonly List<object[]> _rows = new List<object[]>();
        private bool _isOpen;
        private bool _isFilling;
        private bool _isClosed;
        private bool _fetchCompleteUnwanted;
        private bool _recordChangeCompleteUnwanted;

        /// <summary>Cursor: -1 is BOF, the row count is EOF.</summary>
        private int _position = -1;

        public Recordset()
        {
            Fields = new Fields(this);
        }

        /// <summary>Raised once the rows of <see cref="Open"/> are fetched, or the fetch failed.</summary>
        public event FetchCompleteEventHandler FetchComplete;

        /// <summary>Raised after a row was added, updated or deleted in an open recordset.</summary>
        public event RecordChangeCompleteEventHandler RecordChangeComplete;

        public Fields Fields { get; }

        /// <summary>Open from a successful <see cref="Open"/> until <see cref="Close"/>.</summary>
        public ObjectStateEnum State
        {
            get { lock (_syncRoot) return _isOpen ? ObjectStateEnum.adStateOpen : ObjectStateEnum.adStateClosed; }
        }

        /// <summary>The cursor is before the first row (always so when there are no rows).</summary>
        public bool BOF
        {
            get { lock (_syncRoot) return _rows.Count == 0 || _position < 0; }
        }

        /// <summary>The cursor is after the last row (always so when there are no rows).</summary>
        public bool EOF
        {
            get { lock (_syncRoot) return _rows.Count == 0 || _position >= _rows.Count; }
        }

        /// <summary>
        /// Sends the command text (source) through the connection; its provider fills the recordset. The
        /// cursor is then on the first row, and <see cref="FetchComplete"/> reports the result.
        /// </summary>
        public void Open(object source, object activeConnection, CursorTypeEnum cursorType, LockTypeEnum lockType, int options)
        {
            var connection = activeConnection as ConnectionClass;
            if (connection == null)
                throw new ArgumentException("The recordset needs an open connection.", nameof(activeConnection));
            lock (_syncRoot)
            {
                if (_isOpen)
                    throw new InvalidOperationException("The recordset is already open.");
                _rows.Clear();
                Fields.Clear();
                _isFilling = true;
            }

            Error error;
            try
            {
                error = connection.Execute(Convert.ToString(source), this);
            }
            finally
            {
                lock (_syncRoot)
                {
                    _isFilling = false;
                }
            }

            lock (_syncRoot)
            {
                _isOpen = error == null;
                _position = 0;
            }

            var status = error == null ? EventStatusEnum.adStatusOK : EventStatusEnum.adStatusErrorsOccurred;
            var handler = FetchComplete;
            if (handler != null && !_fetchCompleteUnwanted)
            {
                handler(error, ref status, this);
                _fetchCompleteUnwanted = status == EventStatusEnum.adStatusUnwantedEvent;
            }
        }

        /// <summary>Cancels a pending fetch; the fetch of <see cref="Open"/> is done when it returns, so there is none.</summary>
        public void Cancel()
        {
        }

        /// <summary>Closes the recordset and drops its rows.</summary>
        public void Close()
        {
            lock (_syncRoot)
            {
                verifyOpen();
                _isOpen = false;
                _isClosed = true;
                _rows.Clear();
                _position = -1;
            }
        }

        public void MoveFirst()
        {
            lock (_syncRoot)
            {
                verifyOpen();
                _position = 0;
            }
        }

        /// <summary>Moves to the previous row; before the first row the cursor stays at BOF.</summary>
        public void MovePrevious()
        {
            lock (_syncRoot)
            {
                verifyOpen();
                if (_position >= 0)
                    _position--;
            }
        }

        /// <summary>
        /// Returns up to <paramref name="rows"/> rows from the current one as an array indexed [field, row]
        /// and moves the cursor past them. The start and fields arguments are not used (all fields, from the
        /// current row).
        /// </summary>
        public object GetRows(int rows, object start, object fields)
        {
            lock (_syncRoot)
            {
                verifyOpen();
                if (_rows.Count == 0 || _position < 0 || _position >= _rows.Count)
                    throw new InvalidOperationException("There is no current row.");
                int count = Math.Min(rows, _rows.Count - _position);
                var result = new object[Fields.Count, count];
                for (int row = 0; row < count; row++)
                {
                    var values = _rows[_position + row];
                    for (int field = 0; field < values.Length; field++)
                        result[field, row] = values[field];
                }
                _position += count;
                return result;
            }
        }

        /// <summary>
        /// Adds a row with the values of the fields, in field order, and makes it current. In an open
        /// recordset this raises <see cref="RecordChangeComplete"/> (adRsnAddNew).
        /// </summary>
        public void AddNew(object[] values)
        {
            bool raise;
            lock (_syncRoot)
            {
                if (!_isOpen && !_isFilling)
                    throw new InvalidOperationException("The recordset is not open.");
                if (values == null || values.Length != Fields.Count)
                    throw new ArgumentException("One value is needed for each field.", nameof(values));
                _rows.Add((object[])values.Clone());
                _position = _rows.Count - 1;
                raise = _isOpen;
            }
            if (raise)
                raiseRecordChangeComplete(EventReasonEnum.adRsnAddNew);
        }

        /// <summary>Reports the values set on the current row's fields (<see cref="RecordChangeComplete"/>, adRsnUpdate).</summary>
        public void Update()
        {
            lock (_syncRoot)
            {
                verifyOpen();
                verifyCurrentRow();
            }
            raiseRecordChangeComplete(EventReasonEnum.adRsnUpdate);
        }

        /// <summary>Deletes the current row (<see cref="RecordChangeComplete"/>, adRsnDelete); the cursor goes to the next row.</summary>
        public void Delete()
        {
            lock (_syncRoot)
            {
                verifyOpen();
                verifyCurrentRow();
                _rows.RemoveAt(_position);
            }
            raiseRecordChangeComplete(EventReasonEnum.adRsnDelete);
        }

        /// <summary>
        /// The provider's side: replaces the values of a row it gave (fields in order) when its data
        /// changes, and reports it as <see cref="Update"/> does (<see cref="RecordChangeComplete"/>,
        /// adRsnUpdate) once the recordset is open. Returns false once the recordset was closed, when
        /// the provider no longer needs to keep it up to date.
        /// </summary>
        public bool UpdateRow(int row, object[] values)
        {
            bool raise;
            lock (_syncRoot)
            {
                if (_isClosed)
                    return false;
                if (row < 0 || row >= _rows.Count)
                    throw new ArgumentOutOfRangeException(nameof(row));
                if (values == null || values.Length != Fields.Count)
                    throw new ArgumentException("One value is needed for each field.", nameof(values));
                _rows[row] = (object[])values.Clone();
                raise = _isOpen;
            }
            if (raise)
                raiseRecordChangeComplete(EventReasonEnum.adRsnUpdate);
            return true;
        }

        internal void VerifyNoRows()
        {
            lock (_syncRoot)
            {
                if (_rows.Count != 0)
                    throw new InvalidOperationException("Fields can only be added while the recordset has no rows.");
            }
        }

        internal object GetCurrentValue(int field)
        {
            lock (_syncRoot)
            {
                verifyCurrentRow();
                return _rows[_position][field];
            }
        }

        internal void SetCurrentValue(int field, object value)
        {
            lock (_syncRoot)
            {
                verifyCurrentRow();
                _rows[_position][field] = value;
            }
        }

        private void verifyOpen()
        {
            if (!_isOpen)
                throw new InvalidOperationException("The recordset is not open.");
        }

        private void verifyCurrentRow()
        {
            if (_position < 0 || _position >= _rows.Count)
                throw new InvalidOperationException("There is no current row.");
        }

        private void raiseRecordChangeComplete(EventReasonEnum reason)
        {
            var handler = RecordChangeComplete;
            if (handler == null || _recordChangeCompleteUnwanted)
                return;
            var status = EventStatusEnum.adStatusOK;
            handler(reason, null, ref status, this);
            _recordChangeCompleteUnwanted = status == EventStatusEnum.adStatusUnwantedEvent;
        }
    }
}
