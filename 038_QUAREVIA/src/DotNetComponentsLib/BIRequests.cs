/*
 * Declares the managed views of COM request objects, one interface per kind of request, each
 * identified by its own GUID and based on IUnknown. Every interface opens with the same six calls:
 * error text, a readiness flag, setting and clearing an IRequestCallback, a chunk-progress pair
 * and a pair of timestamps. A final GetData differs per interface: it returns a raw pointer with a
 * count, a struct by value, or a string. The runtime supplies every method body through COM, so
 * the GUIDs and the order of members are the whole contract with the native object.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNetComponentsLib
{
    /// <summary>
    /// The GUID is the interface identifier the runtime requests through QueryInterface when a COM
    /// object is cast to this type, so a changed GUID makes the cast fail. InterfaceIsIUnknown
    /// places the first declared method directly after the three IUnknown slots, with no IDispatch
    /// slots. TypeIdentifier lets this declaration count as the same type as a matching one in
    /// another assembly.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("C3077340-88A8-46E0-A1F4-EC86B1A69792")]
    [TypeIdentifier]
    public interface IContributorInfoRequest : IRequest
    {
        /// <summary>
        /// A ComImport interface's vtable holds only the members declared in it, in declaration
        /// order, so the shared calls are repeated here. Moving or removing one shifts every later
        /// slot and sends calls to the wrong native method. Because PreserveSig is not set, a
        /// failing HRESULT is raised as an exception, and the managed return value is the native
        /// out-retval. The returned BSTR is converted to a managed string and then freed by the
        /// marshaler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        /// <summary>
        /// The callback crosses as a COM interface pointer, so a managed implementation is exposed
        /// to the native side through a COM callable wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        /// <summary>
        /// Progress comes back as two counts rather than a ratio; for example, 3 and 10 mean three
        /// of ten chunks are available.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        /// <summary>
        /// Both values are plain 64-bit integers, and the signature fixes no unit or epoch for
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The result is not marshaled. The caller receives a bare pointer and the element count in
        /// o_count, and a count of 0 leaves nothing to read. The signature names neither the
        /// element type nor who owns the memory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_count);
    }

    /// <summary>
    /// It has the same six leading calls in the same slot order as the other request interfaces,
    /// but GetData returns a struct by value instead of a pointer.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("2829A16A-F3B1-42D0-BD0E-9F6410496130")]
    [TypeIdentifier]
    public interface IDialectMetadataRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The struct is converted field by field according to its MarshalAs attributes, so the
        /// caller gets managed values with no pointer handling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DialectMetadata GetData();
    }

    /// <summary>
    /// Its shared calls occupy the same slots as in the other request interfaces.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("70E2F9C6-6FCD-4D26-B09D-1891EE95BCAC")]
    [TypeIdentifier]
    public interface IDialectUserInterfaceInfoRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The returned struct carries its payload as a SAFEARRAY that arrives as a managed byte[].
        /// Its ResponseResult field separates success, error and an untouched result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DialectUserInterfaceInfo GetData();
    }

    /// <summary>
    /// Its shared calls and their order match the other request interfaces.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FBEFEFE2-B100-481C-B4E1-B84D65A735DE")]
    [TypeIdentifier]
    public interface IExchangeListRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// As in the contributor request, the result is a raw pointer plus a count, and here the
        /// count is named as a number of exchanges.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_exchangeNumber);
    }

    /// <summary>
    /// Its shared calls keep the same slot order as the other request interfaces.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("75C9DA84-0C8D-4729-BDD9-E055DF0DF911")]
    [TypeIdentifier]
    public interface IFuturesContractInfoRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The result is a pointer with its count in o_futuresNumber, and the same unmarshaled
        /// reading rules apply.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_futuresNumber);
    }

    /// <summary>
    /// Its shared calls keep the same slot order as the other request interfaces.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CD036B99-95E4-4037-8CA1-721D97419C9D")]
    [TypeIdentifier]
    public interface IInstrumentInfoRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The result is a pointer plus a count in o_instrumentsNumber.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_instrumentsNumber);
    }

    /// <summary>
    /// This interface has a different GUID but the same signature as IInstrumentInfoRequest, so the
    /// two can only be told apart by the identifier used in QueryInterface.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0729548F-EAB8-4045-9434-D9F442DBC81D")]
    [TypeIdentifier]
    public interface IInstrumentListRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_instrumentsNumber);
    }

    /// <summary>
    /// Its shared calls keep the same slot order as the other request interfaces.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("017639BC-11F7-4D2C-9463-7F49148B0EBC")]
    [TypeIdentifier]
    public interface IMarketDataTagRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// Unlike the other requests, the data is a single BSTR, which is converted to a managed
        /// string and freed by the marshaler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetData();
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("8C27C2CF-8753-4834-91A1-958B6D29F4F3")]
    [TypeIdentifier]
    public interface IMarketStatusMappingMetadataRequest : IRequest
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetError();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool IsReady();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetCallback([In, MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void ResetCallback();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

        /// <summary>
        /// The result is again a raw pointer with an element count, and a count of 0 leaves nothing
        /// to read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        IntPtr GetData(out int o_count);
    }
}
