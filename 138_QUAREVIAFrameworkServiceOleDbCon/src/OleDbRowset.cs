/*
 * Wraps a provider rowset, subscribes itself to that rowset's row-change and
 * asynchronous-completion notifications, and reads all its rows into a column-major
 * two-dimensional array. Create builds a rowset proxy and then calls initialize, which advises
 * both connection points and builds a dynamic accessor. If initialize throws
 * InvalidOperationException, Create releases the partly built object and returns null. The
 * notification callbacks turn provider reasons into RowsetChanged events, and OnStop sets
 * IsCompleted when the operation succeeds. Release must be called to unadvise both cookies and
 * free the accessor and the proxy.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderEnums;
using static QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure.OleDbProviderInterfaces;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    public sealed class OleDbRowset : IRowsetNotify, IDBAsynchNotify
    {
        /// <summary>
        /// Owned by this instance and set to null by release, which is why release checks it before
        /// using it.
        /// </summary>
        private RcwProxy _rowsetRcw;
        /// <summary>
        /// Cookies returned when advising the two connection points. release needs them to
        /// unadvise, then resets them to 0.
        /// </summary>
        private Int32 _rowsetNotifyCookie;
        private Int32 _dbAsyncNotifyCookie;
        /// <summary>
        /// Reads the column values of one row, given its handle. It is created in initialize and
        /// freed first in release.
        /// </summary>
        private OleDbDynamicRowsetAccessor _accessor;

        private OleDbRowset(RcwProxy rowsetRcw)
        {
            _rowsetRcw = QUAREVIAUtils.EnsureArgumentNotNull(rowsetRcw, "rowsetRcw");
        }

        internal static OleDbRowset Create(IRowset rowset)
        {
            // Passing true sends the object through the cloned-RCW path of the proxy factory.
            RcwProxy rowsetRcw = OleDbRcwProxyUtility.CreateRowsetRcw(rowset, true);
            if (rowsetRcw == null)
            {
                Log.Error("[OleDbRowset.Create] RCW proxy for Rowset can't be created.");
                return null;
            }

            OleDbRowset oleDbRowset = new OleDbRowset(rowsetRcw);
            try
            {
                oleDbRowset.initialize();
            }
            catch (InvalidOperationException e)
            {
                Log.Error(e, "[OleDbRowset.Create] OleDbRowset can't be initialized.");
                // Release undoes whatever initialize had set up before it threw, frees the proxy,
                // and nulls the local variable.
                Release(ref oleDbRowset);
                return null;
            }
            return oleDbRowset;
        }

        /// <summary>
        /// Takes the variable by ref so the caller's reference is cleared. A null argument does
        /// nothing, so releasing the same variable twice is harmless.
        /// </summary>
        public static void Release(ref OleDbRowset rowset)
        {
            if (rowset == null)
                return;

            rowset.release();
            rowset = null;
        }

        public event EventHandler<DataEventArgs<OleDbRowsetChangeReason>> RowsetChanged;

        /// <summary>
        /// Rewinds to the start and asks for a single row. DB_S_ENDOFROWSET means there is none.
        /// The fetched handle is released at once because only the status matters. This also moves
        /// the rowset's read position.
        /// </summary>
        public Boolean IsEmpty()
        {
            IRowset rowset = _rowsetRcw.GetInterface<IRowset>();

            OleDbHResult result = rowset.RestartPosition(IntPtr.Zero);
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, "IRowset.RestartPosition failed, HRESULT: {0}.", result);

            Int32 actualNumRowsReturned;
            IntPtr[] rowHandles = new IntPtr[1];
            result = rowset.GetNextRows(OleDbProviderConsts.DB_NULL_HCHAPTER, 0, 1, out actualNumRowsReturned, ref rowHandles);
            rowset.ReleaseRows(rowHandles.Length, rowHandles, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK || result == OleDbHResult.DB_S_ENDOFROWSET,
                            "IRowset.GetNextRows failed, HRESULT: {0}.", result);

            return result == OleDbHResult.DB_S_ENDOFROWSET;
        }

        /// <summary>
        /// Rows come back as an array of row arrays and are transposed, so the first index is the
        /// column. For example, 2 rows of 3 values give an Object[3,2], where [2,1] is the second
        /// row's third value.
        /// </summary>
        public Object[,] GetAllRows()
        {
            Object[][] rows = getAllRows();
            Object[,] transposedRows = transpose(rows);
            return transposedRows;
        }

        public Boolean IsCompleted { get; private set; }

        /// <summary>
        /// Field changes raise no event. The rowset reference passed into the callback is released
        /// before returning.
        /// </summary>
        OleDbHResult IRowsetNotify.OnFieldChange(IRowset rowset, Int32 hRow, Int32 cColumns, Int32[] rgColumns,
                                                 Int32 dbReason, Int32 eventPhase, Int32 fCantDeny)
        {
            RcwProxy.Release(rowset);
            return OleDbHResult.S_OK;
        }

        OleDbHResult IRowsetNotify.OnRowChange(IRowset rowset, Int32 cRows, Int32[] rghRows, Int32 dbReason,
                                               Int32 eventPhase, Int32 fCantDeny)
        {
            DBREASONENUM reason = (DBREASONENUM)dbReason;
            OleDbRowsetChangeReason changeReason;
            // Only delete, insert and update are mapped. Any other reason is logged but still
            // raises an event, with Unspecified as the reason.
            switch (reason)
            {
                case DBREASONENUM.DBREASON_ROW_DELETE:
                    changeReason = OleDbRowsetChangeReason.RowDeleted;
                    break;
                case DBREASONENUM.DBREASON_ROW_INSERT:
                    changeReason = OleDbRowsetChangeReason.RowInserted;
                    break;
                case DBREASONENUM.DBREASON_ROW_UPDATE:
                    changeReason = OleDbRowsetChangeReason.RowUpdated;
                    break;
                default:
                    Log.Error("[OleDbRowset.OnRowChange] Unsupported row change reason arrive, dbReason: {0}.", dbReason);
                    changeReason = OleDbRowsetChangeReason.Unspecified;
                    break;
            }

            // Subscribers are notified before the callback's rowset reference is released.
            EventsHelper.InvokeEventHandler(RowsetChanged, this, new DataEventArgs<OleDbRowsetChangeReason>(changeReason));
            RcwProxy.Release(rowset);
            return OleDbHResult.S_OK;
        }

        OleDbHResult IRowsetNotify.OnRowsetChange(IRowset rowset, Int32 dbReason, Int32 eventPhase, Int32 fCantDeny)
        {
            RcwProxy.Release(rowset);
            return OleDbHResult.S_OK;
        }

        OleDbHResult IDBAsynchNotify.OnLowResource(UInt32 dwReserved)
        {
            Log.Error("[OleDbRowset.OnLowResource] Handled IDBAsynchNotify.OnLowResource notification.");
            return OleDbHResult.S_OK;
        }

        OleDbHResult IDBAsynchNotify.OnProgress(IntPtr hChapter, UInt32 eOperation, UInt32 ulProgress,
                                                UInt32 ulProgressMax, UInt32 eAsynchPhase, String pwszStatusText)
        {
            if (!String.IsNullOrEmpty(pwszStatusText))
            {
                Log.Error("[OleDbRowset.OnProgress] Asynchronous operation progress state: {0}.", pwszStatusText);
            }
            return OleDbHResult.S_OK;
        }

        OleDbHResult IDBAsynchNotify.OnStop(IntPtr hChapter, UInt32 eOperation, Int32 hrStatus, String pwszStatusText)
        {
            // The provider's HRESULT is turned into a resolution state, and only Success marks the
            // rowset as completed.
            OleDbRequestResolutionState resolutionState = OleDbUtility.ConvertToOleDbRequestResolutionState(hrStatus);
            if (resolutionState == OleDbRequestResolutionState.Success)
            {
                IsCompleted = true;
                EventsHelper.InvokeEventHandler(RowsetChanged, this, new DataEventArgs<OleDbRowsetChangeReason>(OleDbRowsetChangeReason.RowUpdated));
                // In OLE DB, DB_S_UNWANTEDOPERATION tells the provider that the consumer wants no
                // further notifications of this kind.
                return OleDbHResult.DB_S_UNWANTEDOPERATION;
            }

            String errorMessage = String.Format("[OleDbRowset.OnStop] Status: {0}, statusText: {1}.", hrStatus, pwszStatusText);
            // Failure and out-of-memory are logged as errors, and cancellation at debug level.
            // IsCompleted stays false in every non-success case.
            if (resolutionState == OleDbRequestResolutionState.Fail || resolutionState == OleDbRequestResolutionState.OutOfMemory)
            {
                Log.Error(errorMessage);
            }
            else if (resolutionState == OleDbRequestResolutionState.Cancelled)
            {
                Log.Debug(errorMessage);
            }
            return OleDbHResult.S_OK;
        }

        /// <summary>
        /// Rewinds, then fetches one handle per GetNextRows call until the provider stops returning
        /// S_OK. Any final status other than DB_S_ENDOFROWSET fails Verify. The collected handles
        /// stay held by the provider until the caller releases them.
        /// </summary>
        private IntPtr[] getRowsHandles()
        {
            IRowset rowset = _rowsetRcw.GetInterface<IRowset>();

            OleDbHResult result = rowset.RestartPosition(IntPtr.Zero);
            QUAREVIAUtils.Verify(result == OleDbHResult.S_OK, "IRowset.RestartPosition failed, HRESULT: {0}.", result);

            result = OleDbHResult.S_OK;
            var rowHandles = new System.Collections.Generic.List<IntPtr>();
            while (result == OleDbHResult.S_OK)
            {
                Int32 actualNumRowsReturned;
                var partialHandles = new IntPtr[1];
                result = rowset.GetNextRows(OleDbProviderConsts.DB_NULL_HCHAPTER, 0, 1, out actualNumRowsReturned, ref partialHandles);
                if (result == OleDbHResult.S_OK)
                {
                    rowHandles.AddRange(partialHandles);
                }
            }

            QUAREVIAUtils.Verify(result == OleDbHResult.DB_S_ENDOFROWSET, "Getting rows' handles failed, HRESULT: {0}.", result);

            return rowHandles.ToArray();
        }

        private Object[][] getAllRows()
        {
            var rows = new System.Collections.Generic.List<Object[]>();
            IntPtr[] rowsHandles = null;
            try
            {
                // If this call throws, rowsHandles stays null, so the finally block releases
                // nothing.
                rowsHandles = getRowsHandles();
                for (Int32 i = 0; i < rowsHandles.Length; ++i)
                {
                    QUAREVIAUtils.Verify(rowsHandles[i] != IntPtr.Zero, "Row's handle can't be IntPtr.Zero.");
                    // Each row is read through the accessor while its handle is still held. The
                    // handles are released only after all rows are read.
                    rows.Add(_accessor.GetRow(rowsHandles[i]));
                }
            }
            finally
            {
                // Releases every fetched handle even when reading a row throws partway through the
                // loop.
                if (rowsHandles != null)
                {
                    IRowset rowset = _rowsetRcw.GetInterface<IRowset>();
                    rowset.ReleaseRows(rowsHandles.Length, rowsHandles, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
            return rows.ToArray();
        }

        private void initialize()
        {
            // Both notification subscriptions come before the accessor. A failing Verify aborts
            // initialize and leaves the later fields unset, which Create then cleans up through
            // Release.
            QUAREVIAUtils.Verify(OleDbUtility.AdviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(),
                                                               typeof(IRowsetNotify).GUID, this, out _rowsetNotifyCookie),
                            "Can't subscribe to IRowsetNotify notification.");

            QUAREVIAUtils.Verify(OleDbUtility.AdviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(),
                                                               typeof(IDBAsynchNotify).GUID, this, out _dbAsyncNotifyCookie),
                            "Can't subscribe to IDBAsynchNotify notification.");

            _accessor = OleDbDynamicRowsetAccessor.Create(_rowsetRcw.GetInterface<IRowset>());
            QUAREVIAUtils.Verify(_accessor != null, "Can't create OleDbDynamicAccessor.");
        }

        /// <summary>
        /// The accessor is freed first. Both connection points are then unadvised while the proxy
        /// is still alive, and the proxy is released last.
        /// </summary>
        private void release()
        {
            OleDbDynamicRowsetAccessor.Release(ref _accessor);
            if (_rowsetRcw != null)
            {
                if (!OleDbUtility.UnadviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(),
                                                          typeof(IRowsetNotify).GUID, _rowsetNotifyCookie))
                {
                    Log.Warn("[OleDbRowset.release] OleDbRowset was not unadvised from IRowesetNotify notification.");
                }
                _rowsetNotifyCookie = 0;

                if (!OleDbUtility.UnadviseConnectionPoint(_rowsetRcw.GetInterface<IRowset>(),
                                                          typeof(IDBAsynchNotify).GUID, _dbAsyncNotifyCookie))
                {
                    Log.Warn("[OleDbRowset.release] OleDbRowset was not unadvised from IDBAsynchNotify notification.");
                }
                _dbAsyncNotifyCookie = 0;

                _rowsetRcw.Release();
                _rowsetRcw = null;
            }
        }

        private static Object[,] transpose(Object[][] array)
        {
            // Empty, null or ragged input is logged and yields a 0 by 0 array. The indexing below
            // relies on every row having the first row's length.
            if (!isArrayRectange(array))
            {
                Log.Error("[OleDbRowset.transpose] Input array is not rectange.");
                return new Object[0, 0];
            }

            Int32 rows = array.Length;
            Int32 columns = array[0].Length;
            Object[,] result = new Object[columns, rows];
            for (Int32 j = 0; j < rows; j++)
            {
                for (Int32 i = 0; i < columns; i++)
                {
                    result[i, j] = array[j][i];
                }
            }
            return result;
        }

        /// <summary>
        /// Compares each row with the one before it, which is enough to prove that all rows share
        /// the same length. A null row anywhere returns false.
        /// </summary>
        private static Boolean isArrayRectange(Object[][] array)
        {
            if (array == null || array.Length == 0)
                return false;

            for (Int32 i = 1; i < array.Length; ++i)
            {
                if (array[i - 1] == null || array[i] == null ||
                    array[i - 1].Length != array[i].Length)
                    return false;
            }
            return true;
        }
    }
}
