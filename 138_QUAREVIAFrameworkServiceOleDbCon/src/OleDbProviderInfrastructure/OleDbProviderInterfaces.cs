/*
 * Declares managed views of OLE DB COM interfaces so the consumer can drive a provider through
 * runtime-callable wrappers. The standard OLE DB path runs from an initialized data source
 * (IDBInitialize, IDBProperties) through IDBCreateSession to a session, then IDBCreateCommand or
 * IOpenRowset, ICommandText to set and run a statement, and IRowset with IAccessor and
 * IColumnsInfo to read rows. The notify interfaces carry callbacks in the opposite direction.
 * Every method returns its native HRESULT as an OleDbHResult, so callers must check results
 * themselves. Declaration order inside each interface fixes its vtable layout.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Service.OleDbConsumer.OleDbProviderInfrastructure
{
    internal static class OleDbProviderInterfaces
    {
        #region OleDB interfaces declaration

        /// <summary>
        /// The Guid is the interface identifier the runtime uses in QueryInterface when a COM
        /// object is cast to this type. InterfaceIsIUnknown means only the three IUnknown slots
        /// precede the declared methods.
        /// </summary>
        [Guid("0C733A8B-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBInitialize
        {
            /// <summary>
            /// PreserveSig keeps the HRESULT as a return value instead of turning failures into
            /// exceptions. Under OLE DB rules, initialization properties are set before Initialize,
            /// and sessions can be created only afterwards.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Initialize();

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Uninitialize();
        }

        [Guid("0C733A5D-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBCreateSession
        {
            /// <summary>
            /// pUnkOuter is null when there is no aggregation. riid selects which session interface
            /// comes back in ppDbSession, which the caller then casts to that interface.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult CreateSession([In, MarshalAs(UnmanagedType.IUnknown)] Object pUnkOuter,
                [In] ref Guid riid, [Out, MarshalAs(UnmanagedType.IUnknown)] out Object ppDbSession);
        }

        [Guid("0C733A1D-2A1C-11CE-ADE5-00AA0044773D"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBCreateCommand
        {
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult CreateCommand([In, MarshalAs(UnmanagedType.IUnknown)] Object pUnkOuter,
                [In] ref Guid riid, [Out, MarshalAs(UnmanagedType.IUnknown)] out Object ppCommand);
        }

        [Guid("0C733A8A-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBProperties
        {
            /// <summary>
            /// The property sets come back as a provider-allocated array behind prgPropertySets,
            /// with pcPropertySets entries. The caller reads them through Marshal and frees that
            /// memory.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetProperties(
                [In] Int32 cPropertyIdSets,
                [In] ref OleDbProviderStructs.tagDBPROPIDSET rgPropertyIdSets,
                out Int32 pcPropertySets,
                out IntPtr prgPropertySets);

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetPropertyInfo(
                [In] Int32 cPropertyIdSets,
                [In] ref OleDbProviderStructs.tagDBPROPIDSET rgPropertyIdSets,
                out Int32 pcPropertySets,
                out IntPtr prgPropertyInfoSets,
                out IntPtr ppDescBuffer);

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult SetProperties(
                [In] Int32 cPropertySets,
                [In] ref OleDbProviderStructs.tagDBPROPIDSET rgPropertySets);
        }

        [Guid("0C733A8C-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IAccessor
        {
            /// <summary>
            /// Obsolete with error set makes any managed call fail to compile, while the
            /// declaration still holds its vtable slot so CreateAccessor keeps the right position.
            /// </summary>
            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult AddRefAccessor(
                [In] Int32 hAccessor, [In, Out] ref Int32 cRefCount);

            /// <summary>
            /// SizeParamIndex 1 takes the bindings length from cBindings. cbRowSize is the byte
            /// size of the row buffer later given to GetData. rgStatus receives one status per
            /// binding, so it needs at least cBindings elements. The handle in phAccessor is later
            /// passed to GetData and to ReleaseAccessor.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult CreateAccessor(
                [In] Int32 dwAccessorFlags,
                [In] Int32 cBindings,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OleDbProviderStructs.tagDBBINDING[] bindings,
                [In] Int32 cbRowSize,
                out IntPtr phAccessor,
                [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] rgStatus);

            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult GetBindings(
                [In] Int32 hAccessor,
                out Int32 accessorFlags,
                [In, Out] ref Int32 cBindings,
                out IntPtr rgBindings);

            /// <summary>
            /// pcRefCount reports the references left on the accessor. Under OLE DB the accessor is
            /// freed once that count reaches zero.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult ReleaseAccessor(
                [In] IntPtr hAccessor,
                out Int32 pcRefCount);
        }

        [Guid("0C733A7C-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IRowset
        {
            /// <summary>
            /// Kept only to hold its slot, so that GetData and later methods land on the right
            /// vtable entries.
            /// </summary>
            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult AddRefRows(
                [In] Int32 cRows,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] System.IntPtr[] hRows,
                [MarshalAs(UnmanagedType.LPArray)] out Int32[] refCounts,
                [MarshalAs(UnmanagedType.LPArray)] out Int32[] rowStatus);

            /// <summary>
            /// Copies one row's values into pData, laid out as the accessor's bindings describe.
            /// The buffer must be at least the cbRowSize given to CreateAccessor. A SafeHandle
            /// argument marshals as its handle value and stays referenced for the duration of the
            /// call.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetData(
                [In] IntPtr hRow,
                [In] IntPtr hAccessor,
                [In] SafeHandle pData);

            /// <summary>
            /// IntPtr.Zero for hChapter means no chapter. lRowsOffset rows are skipped before
            /// fetching. Asking for 10 rows when 3 remain returns a success code with cRowsObtained
            /// set to 3. Each returned row handle must later go to ReleaseRows.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetNextRows(
                [In] System.IntPtr hChapter,
                [In] Int32 lRowsOffset,
                [In] Int32 cRows,
                out Int32 cRowsObtained,
                [In, Out, MarshalAs(UnmanagedType.LPArray)] ref System.IntPtr[] hRows);

            /// <summary>
            /// SizeParamIndex 0 takes the row-handle count from cRows. The remaining pointer
            /// arguments are raw, so a caller can pass IntPtr.Zero where it needs no per-row
            /// options, counts or statuses.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult ReleaseRows(
                [In] Int32 cRows,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] hRows,
                [In] IntPtr rgRowOptions,
                [In] IntPtr rgRefCounts,
                [In] IntPtr rgRowStatus);

            /// <summary>
            /// Moves the cursor back before the first row, so the next GetNextRows starts over.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult RestartPosition([In] System.IntPtr hChapter);
        }

        [Guid("0C733A63-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface ICommand
        {
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Cancel();
            /// <summary>
            /// riid picks the interface returned in ppRowset. pcRowsAffected receives a count for
            /// statements that change rows.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Execute(
                [In] IntPtr pUnkOuter,
                [In] ref Guid riid,
                [In] OleDbProviderStructs.tagDBPARAMS pDbParams,
                out IntPtr pcRowsAffected,
                [MarshalAs(UnmanagedType.Interface)] out Object ppRowset
            );

            /// <summary>
            /// Holds its vtable slot; any managed call is a compile error.
            /// </summary>
            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult GetDBSession(
                [In] ref Guid riid,
                [MarshalAs(UnmanagedType.Interface)] out Object ppSession);
        }

        [Guid("0C733A27-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface ICommandText
        {
            /// <summary>
            /// COM interop does not inherit a base interface's layout, so ICommandText repeats
            /// ICommand's three methods in the same order. Removing them would shift SetCommandText
            /// onto the wrong slot.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Cancel();
            /// <summary>
            /// Parameters travel as a raw pointer here, so IntPtr.Zero can be passed when the
            /// statement has none.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Execute(
                [In] IntPtr pUnkOuter,
                [In] ref Guid riid,
                [In] IntPtr pDbParams,
                out IntPtr pcRowsAffected,
                [MarshalAs(UnmanagedType.Interface)] out Object ppRowset);

            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult GetDBSession(
                [In] ref Guid riid,
                [MarshalAs(UnmanagedType.Interface)] out Object ppSession);

            /// <summary>
            /// Present only to hold its vtable slot ahead of SetCommandText.
            /// </summary>
            [PreserveSig, Obsolete("not used", true), MethodImpl(MethodImplOptions.PreserveSig)]
            OleDbProviderEnums.OleDbHResult GetCommandText(
                [In, Out] ref Guid rguidDialect,
                [Out, MarshalAs(UnmanagedType.LPWStr)] String pwszCommand
            );

            /// <summary>
            /// rguidDialect selects the syntax in which the provider parses pwszCommand, and the
            /// string marshals as null-terminated UTF-16. The text must be set before Execute is
            /// called.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult SetCommandText(
                [In] ref Guid rguidDialect,
                [In, MarshalAs(UnmanagedType.LPWStr)] String pwszCommand
            );
        }

        [Guid("0C733A79-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        internal interface ICommandProperties
        {
            /// <summary>
            /// Reads property sets that apply to the command object. Results arrive in
            /// provider-allocated memory, as with IDBProperties.
            /// </summary>
            [PreserveSig, MethodImpl(MethodImplOptions.PreserveSig)]
            OleDbProviderEnums.OleDbHResult GetProperties(
                [In] Int32 cPropertyIdSets,
                [In] ref OleDbProviderStructs.tagDBPROPIDSET rgPropertyIdSets,
                [MarshalAs(UnmanagedType.I4)] out Int32 pcPropertySets,
                out IntPtr prgPropertySets
            );

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult SetProperties(
                [In] Int32 cPropertySets,
                [In] ref OleDbProviderStructs.tagDBPROPIDSET rgPropertySets
            );
        }

        [Guid("0C733A11-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IColumnsInfo
        {
            /// <summary>
            /// pColumnInfo points to cColumns column entries. The column names point into
            /// pStringsBuffer. Both blocks are provider-allocated and are released with
            /// CoTaskMemFree, so freeing the strings buffer before reading the names invalidates
            /// them.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetColumnInfo(
                [Out] out Int32 cColumns,
                [Out] out IntPtr pColumnInfo,
                [Out] out IntPtr pStringsBuffer);

            [PreserveSig, Obsolete("not used", true)]
            OleDbProviderEnums.OleDbHResult MapColumnIDs(
                [In] Int32 cColumnIDs,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] OleDbProviderStructs.tagDBID[] columnIDs,
                [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] Int32[] rgColumns);
        }

        [Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IOpenRowset
        {
            /// <summary>
            /// Opens a table named by a DBID without any command text. pIndexId and rgPropertySets
            /// are raw pointers that can be IntPtr.Zero, with cPropertySets zero, when no index or
            /// properties are wanted.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OpenRowset(
                [In] IntPtr pUnkOuter,
                [In] OleDbProviderStructs.tagDBID pTableId,
                [In] IntPtr pIndexId,
                [In] ref Guid riid,
                [In] Int32 cPropertySets,
                [In] IntPtr rgPropertySets,
                [MarshalAs(UnmanagedType.Interface)] out object ppRowset);
        }

        /// <summary>
        /// Lets a consumer poll or abort an operation the provider runs asynchronously, identified
        /// by chapter and operation code.
        /// </summary>
        [Guid("0C733A95-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBAsynchStatus
        {
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult Abort([In] IntPtr hChapter, [In] uint eOperation);

            /// <summary>
            /// pulProgress over pulProgressMax gives the completed fraction; for example, 25 of 100
            /// means a quarter done. peAsynchPhase reports which stage the operation is in.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult GetStatus(
                [In] IntPtr hChapter,
                [In] uint eOperation,
                [In, Out] ref uint pulProgress,
                [In, Out] ref uint pulProgressMax,
                [In, Out] ref uint peAsynchPhase,
                [In, Out] IntPtr ppwszStatusText);
        }

        /// <summary>
        /// A sink interface: the provider calls these methods on an object the consumer supplies,
        /// to report progress of asynchronous work.
        /// </summary>
        [Guid("0C733A96-2A1C-11CE-ADE5-00AA0044773D"),
         InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IDBAsynchNotify
        {
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnLowResource([In] uint dwReserved);

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnProgress(
                [In] IntPtr hChapter,
                [In] uint eOperation,
                [In] uint ulProgress,
                [In] uint ulProgressMax,
                [In] uint eAsynchPhase,
                [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszStatusText);

            /// <summary>
            /// UnmanagedType.Error marshals hrStatus as an HRESULT that carries the final outcome
            /// of the operation.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnStop(
                [In] IntPtr hChapter,
                [In] uint eOperation,
                [In] [MarshalAs(UnmanagedType.Error)] int hrStatus,
                [In] [MarshalAs(UnmanagedType.LPWStr)] string pwszStatusText);
        }

        /// <summary>
        /// Another sink, which the provider calls when rows or fields of a rowset change.
        /// </summary>
        [Guid("0c733a83-2a1c-11ce-ade5-00aa0044773d"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
         ComImport]
        public interface IRowsetNotify
        {
            /// <summary>
            /// SizeParamIndex 2 sizes rgColumns from cColumns. A nonzero fCantDeny means the change
            /// cannot be vetoed by the returned result.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnFieldChange(
                [In] OleDbProviderInterfaces.IRowset rowset,
                [In] int hRow,
                [In] int cColumns,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] int[] rgColumns,
                [In] int dbReason,
                [In] int eventPhase,
                [In] int fCantDeny);

            /// <summary>
            /// SizeParamIndex 1 takes the length of rghRows from cRows.
            /// </summary>
            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnRowChange(
                [In] OleDbProviderInterfaces.IRowset rowset,
                [In] int cRows,
                [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] rghRows,
                [In] int dbReason,
                [In] int eventPhase,
                [In] int fCantDeny);

            [PreserveSig]
            OleDbProviderEnums.OleDbHResult OnRowsetChange(
                [In] OleDbProviderInterfaces.IRowset rowset,
                [In] int dbReason,
                [In] int eventPhase,
                [In] int fCantDeny);
        }
        #endregion        
    }
}
