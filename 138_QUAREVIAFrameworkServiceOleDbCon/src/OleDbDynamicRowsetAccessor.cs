/*
 * Turns rows of an OLE DB rowset into arrays of managed values, one element per column. Create
 * wraps the rowset in an RCW proxy, then initialize reads the column metadata and lays every
 * column value end to end in one client-owned buffer, sized by each column's ulColumnSize. It then
 * registers those bindings as a row-data accessor. GetRow fills a buffer of that total length
 * through IRowset.GetData and walks the same offsets to convert each column by its DBTYPE. Release
 * frees the accessor handle before the proxy, and getData must keep the offset rule of
 * initializeBindings.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.SafeHandles;
using QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    internal sealed class OleDbDynamicRowsetAccessor
    {
        /// <summary>
        /// Matched exactly in convertToDateTime and mapped to DateTime.MinValue without calling
        /// DateTime.FromOADate.
        /// </summary>
        internal const Double INVALID_CDP_DATETIME_VALUE = -2147483648.0;

        /// <summary>
        /// Holds the rowset's COM interfaces; set to null once release has run.
        /// </summary>
        private RcwProxy _rowsetRcw;
        /// <summary>
        /// Accessor handle from IAccessor.CreateAccessor; zero until that call has filled it.
        /// </summary>
        private IntPtr _accessorHandle;
        /// <summary>
        /// One binding per column, in column order; _columnInfo.Length is passed as their count.
        /// </summary>
        private OleDbProviderStructs.tagDBBINDING[] _bindings;
        private OleDbProviderStructs.tagDBCOLUMNINFO[] _columnInfo;
        /// <summary>
        /// Byte size of one row buffer: the sum of all ulColumnSize values, as computed by
        /// initializeBindings.
        /// </summary>
        private Int32 _bufferLengh;

        internal static OleDbDynamicRowsetAccessor Create(OleDbProviderInterfaces.IRowset rowset)
        {
            // A null proxy ends creation here with a null result, so callers must test the
            // returned accessor for null.
            RcwProxy rowsetRcwProxy = OleDbRcwProxyUtility.CreateRowsetRcw(rowset, true);
            if (rowsetRcwProxy == null)
            {
                Log.Error("[OleDbDynamicRowsetAccessor.Create] RCW proxy for Rowset can't be created.");
                return null;
            }
            var accessor = new OleDbDynamicRowsetAccessor(rowsetRcwProxy);
            // Only InvalidOperationException is caught; the half-built accessor is released so its
            // proxy, and any accessor handle, is freed before returning null.
            try
            {
                accessor.initialize();
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex, "[OleDbDynamicRowsetAccessor.Create] OleDbDynamicRowsetAccessor can't be initialized.");
                Release(ref accessor);
                return null;
            }

            return accessor;
        }

        /// <summary>
        /// Takes the variable by ref so the caller's reference is cleared; a null accessor is
        /// ignored.
        /// </summary>
        internal static void Release(ref OleDbDynamicRowsetAccessor accessor)
        {
            if (accessor == null)
                return;
            accessor.release();
            accessor = null;
        }

        #region Private Constructor

        private OleDbDynamicRowsetAccessor(RcwProxy rowsetRcw)
        {
            _rowsetRcw = QUAREVIAUtils.EnsureArgumentNotNull(rowsetRcw, "rowsetRcw");
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// The handle must be nonzero and come from this rowset; values come back in column order,
        /// boxed.
        /// </summary>
        internal Object[] GetRow(IntPtr rowHandle)
        {
            return getData(rowHandle);
        }

        #endregion

        #region Private members

        private void initialize()
        {
            // Column info must be read first, because the bindings and the buffer length are
            // derived from it.
            _columnInfo = getColumnInfo(_rowsetRcw);
            _bindings = initializeBindings(_columnInfo, out _bufferLengh);
            // The row size argument is 0 and the status array is null; a result other than S_OK
            // makes Verify fail initialization.
            OleDbProviderEnums.OleDbHResult accessorResult = _rowsetRcw.GetInterface<OleDbProviderInterfaces.IAccessor>()
                                                                       .CreateAccessor(
                                                                           (Int32) OleDbProviderEnums.DBACCESSOREnum.DBACCESSOR_ROWDATA,
                                                                           _columnInfo.Length, _bindings, 0, out _accessorHandle,
                                                                           null);
            QUAREVIAUtils.Verify(accessorResult == OleDbProviderEnums.OleDbHResult.S_OK,
                            "IAccessor.CreateAccessor failed, HRESULT {0}.", accessorResult);
        }

        /// <summary>
        /// The accessor is only released when an accessor handle exists. When initialize failed
        /// before CreateAccessor, the handle is still zero and only the proxy is released here.
        /// </summary>
        private void release()
        {
            // A second call finds _rowsetRcw null and skips the COM calls, only resetting the
            // fields again.
            if (_rowsetRcw != null)
            {
                if (_accessorHandle != IntPtr.Zero)
                {
                    Int32 refCount;
                    OleDbProviderEnums.OleDbHResult release =
                        _rowsetRcw.GetInterface<OleDbProviderInterfaces.IAccessor>().ReleaseAccessor(_accessorHandle, out refCount);
                    if (release != OleDbProviderEnums.OleDbHResult.S_OK)
                        Log.Error("[OleDbDynamicRowsetAccessor.release] IAccessor.ReleaseAccessor failed, HRESULT {0}", release);
                }
                // The proxy is released after ReleaseAccessor, because that call goes through the
                // proxy's IAccessor.
                _rowsetRcw.Release();
                _rowsetRcw = null;
            }
            _accessorHandle = IntPtr.Zero;
            _bindings = null;
            _columnInfo = null;
        }

        /// <summary>
        /// Copies the provider's column descriptions into managed objects and frees both
        /// provider-allocated buffers.
        /// </summary>
        private static OleDbProviderStructs.tagDBCOLUMNINFO[] getColumnInfo(RcwProxy rowset)
        {
            QUAREVIAUtils.Verify(rowset != null, "rowset is null");

            OleDbProviderInterfaces.IColumnsInfo rowsetColumnInfo = rowset.GetInterface<OleDbProviderInterfaces.IColumnsInfo>();
            QUAREVIAUtils.Verify(rowsetColumnInfo != null, "rowset doesn't realize IColumnsInfo interface.");

            Int32 columnCount;
            IntPtr columnInfo;
            IntPtr columnName;
            OleDbProviderEnums.OleDbHResult columnInfoResult = rowsetColumnInfo.GetColumnInfo(out columnCount, out columnInfo,
                                                                                              out columnName);
            QUAREVIAUtils.Verify(columnInfoResult == OleDbProviderEnums.OleDbHResult.S_OK,
                            "IColumnsInfo.GetColumnInfo failed, HRESULT {0}.", columnInfoResult);

            // Conversion has to come before the frees below, since each pwszName points into the
            // string buffer freed next and is copied into a managed string here.
            var array = OleDbUtility.ConvertToArrayOfStructures<OleDbProviderStructs.tagDBCOLUMNINFO>(columnInfo, columnCount);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(columnInfo);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(columnName);
            return array;
        }

        /// <summary>
        /// Packs column values back to back without padding. For column sizes 4, 8 and 2, obValue
        /// is 0, 4 and 12 and bufferLengh is 14.
        /// </summary>
        private static OleDbProviderStructs.tagDBBINDING[] initializeBindings(OleDbProviderStructs.tagDBCOLUMNINFO[] columnInfo, 
                                                                              out Int32 bufferLengh)
        {
            var bindings = new OleDbProviderStructs.tagDBBINDING[columnInfo.Length];
            Int32 offset = 0;
            for (Int32 index = 0; index < bindings.Length; index++)
            {
                IntPtr columnSize = columnInfo[index].ulColumnSize;

                bindings[index] = new OleDbProviderStructs.tagDBBINDING();
                // OLE DB column ordinals start at 1, so array index 0 binds ordinal 1.
                bindings[index].iOrdinal = (IntPtr) (index + 1);
                bindings[index].obValue = (IntPtr) offset;
                // Only DBPART_VALUE is bound below, so the length and status offsets are not used
                // by the provider.
                bindings[index].obLength = IntPtr.Zero;
                bindings[index].obStatus = IntPtr.Zero;
                bindings[index].pTypeInfo = IntPtr.Zero;
                bindings[index].pObject = IntPtr.Zero;
                bindings[index].pBindExt = IntPtr.Zero;
                bindings[index].part = (Int32) OleDbProviderEnums.DBPART.DBPART_VALUE;
                // Client-owned memory means the provider writes into the caller's buffer and the
                // caller frees it.
                bindings[index].memOwner = (Int32) OleDbProviderEnums.DBMEMOWNER.DBMEMOWNER_CLIENTOWNED;
                bindings[index].eParamIO = (Int32) OleDbProviderEnums.DBPARAMIO.DBPARAMIO_NOTPARAM;
                // The bound length equals the column size, which is also the step to the next
                // offset.
                bindings[index].cbMaxLen = columnSize;
                bindings[index].dwFlags = 0;
                bindings[index].wType = columnInfo[index].wType;
                bindings[index].bPrecision = 0;
                bindings[index].bScale = 0;

                offset += (Int32) columnSize;
            }

            bufferLengh = offset;
            return bindings;
        }

        /// <summary>
        /// Wraps IRowset.GetData and decodes the filled buffer column by column.
        /// </summary>
        private Object[] getData(IntPtr rowHandle)
        {
            QUAREVIAUtils.VerifyArgument(rowHandle != IntPtr.Zero, "rowHandle can't be IntPtr.Zero.");

            // One buffer of the full row length receives every bound column in a single GetData
            // call.
            var data = new UnmanagedMemoryAccessor(_bufferLengh);
            OleDbProviderEnums.OleDbHResult getDataResult = _rowsetRcw.GetInterface<OleDbProviderInterfaces.IRowset>()
                                                                      .GetData(rowHandle, _accessorHandle, data);
            QUAREVIAUtils.Verify(getDataResult == OleDbProviderEnums.OleDbHResult.S_OK,
                            "IRowset.GetData failed, HRESULT: {0}.", getDataResult);

            var result = new Object[_columnInfo.Length];
            Int32 offset = 0;
            // The offset advances by ulColumnSize after each column, repeating initializeBindings,
            // so each read starts at that column's obValue.
            for (Int32 i = 0; i < _columnInfo.Length; offset += (Int32) _columnInfo[i].ulColumnSize, i++)
            {
                switch (_columnInfo[i].wType)
                {
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_BOOL:
                        // A boolean column is read as a 2-byte value and stored as Int16, not as
                        // Boolean.
                        result[i] = data.ReadInt16(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_I1:
                        // The byte is reinterpreted as signed, so 0xFF becomes -1.
                        result[i] = unchecked((SByte) data.ReadByte(offset));
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_I2:
                        result[i] = data.ReadInt16(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_I4:
                        result[i] = data.ReadInt32(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_R8:
                        result[i] = data.ReadDouble(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_DATE:
                    {
                        // OLE DB dates are OLE Automation doubles and go through
                        // convertToDateTime.
                        result[i] = convertToDateTime(data.ReadDouble(offset));
                    }
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_STR:
                        result[i] = data.ReadString(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_DECIMAL:
                        result[i] = data.ReadDecimal(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_I8:
                        result[i] = data.ReadInt64(offset);
                        break;
                    case (Int16) OleDbProviderEnums.DBTYPEENUM.DBTYPE_UI8:
                        result[i] = data.ReadUInt64(offset);
                        break;
                    default:
                        // An unsupported type yields Double.MinValue in that slot and an error log
                        // entry; the remaining columns are still decoded.
                        result[i] = Double.MinValue;
                        Log.Error("[OleDbDynamicRowsetAccessor.getData] Unsupported value type: {0}.",
                                  _columnInfo[i].wType);
                        break;
                }
            }
            return result;
        }


        /// <summary>
        /// Returns DateTime.MinValue both for the sentinel value and for doubles that
        /// DateTime.FromOADate rejects with ArgumentException; the rejected value is logged.
        /// </summary>
        private static DateTime convertToDateTime(Double value)
        {
            if (value.Equals(INVALID_CDP_DATETIME_VALUE))
                return DateTime.MinValue;
            try
            {
                return DateTime.FromOADate(value);
            }
            catch (ArgumentException)
            {
                Log.Error("[OleDbDynamicRowsetAccessor.convertToDateTime] Incorrect data time value: {0}.", value);
                return DateTime.MinValue;
            }
        }

        #endregion Private members
    }
}
