/*
 * Declares the managed side of a COM metadata service: a provider interface, the request and
 * callback interfaces it returns or accepts, and the structs and enums passed between them. Each
 * Get method takes an int request id plus query arguments and returns a request object. The caller
 * either polls that object through IsReady, GetError and GetProgressState, or registers an
 * IRequestCallback to hear of readiness, updates and chunk progress. Connection state is reported
 * separately, through IsConnected or an IMetadataProviderCallback given to SetCallback. Every
 * method is dispatched through the native vtable, so member order in each interface and field
 * order in each struct are part of the binary contract.
 */
using QUAREVIA;
using QUAREVIA.MetadataProvider;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DotNetComponentsLib
{
  /// <summary>
  /// InterfaceIsIUnknown means the custom slots begin right after QueryInterface, AddRef and
  /// Release, so ClearCache is the first custom slot and inserting or moving any member shifts
  /// every later call onto the wrong native function.
  /// </summary>
  [ComImport]
  [Guid("F55E1476-53F5-4101-88AB-1C647F9FBEC3")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IMetadataProvider
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ClearCache();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsConnected();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Start();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Shutdown();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IExchangeListRequest GetExchangeList([In] int i_requestId);

    /// <summary>
    /// The instrument list crosses as a SAFEARRAY of BSTR, and the params struct is passed by value
    /// in its sequential layout, so both sides must agree on its field order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IInstrumentInfoRequest GetInstrumentInfo([In] int i_requestId, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)][In] string[] i_instrumentList, [In] InstrumentInfoRequestParams i_params);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IInstrumentListRequest GetInstrumentList([In] int i_requestId, [In] int i_exchangeId, [In] int i_contractType);

    /// <summary>
    /// Returns the same IInstrumentInfoRequest type as GetInstrumentInfo, so prefix lookups and
    /// explicit symbol lookups are read back through one request shape.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IInstrumentInfoRequest GetInstrumentsByPrefix([In] int i_requestId, [In] InstrumentsByPrefixRequestParams i_params);

    /// <summary>
    /// Reuses InstrumentInfoRequestParams rather than a futures-specific struct, so the same type,
    /// mode and dialect settings apply to futures lookups.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IFuturesContractInfoRequest GetFuturesContractInfo([In] int i_requestId, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)][In] string[] i_futuresList, [In] InstrumentInfoRequestParams i_params);

    /// <summary>
    /// The known revision is sent as a BSTR alongside the one-byte dialect code.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IDialectUserInterfaceInfoRequest GetDialectUserInterfaceData([In] int i_requestId, [In] byte i_dialectCode, [MarshalAs(UnmanagedType.BStr)][In] string i_knownRevision);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IMarketStatusMappingMetadataRequest GetMarketStatusMappingMetadata([In] int i_requestId);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IContributorInfoRequest GetContributorInfo([In] int i_requestId);

    /// <summary>
    /// The ids cross as a SAFEARRAY of VT_I4, so each element must fit a 32-bit int; the method
    /// returns void, so no request object is created for it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveInstrumentIdsFromCache([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)][In] int[] i_instrumentIds);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IDialectMetadataRequest GetDialectMetadata([In] int i_requestId, [In] byte i_dialectCode);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IMarketDataTagRequest GetMarketDataTag([In] int i_requestId);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IOptionSeriesRequest GetOptionSeries([In] int i_requestId, [In] int i_underlyingId);

    /// <summary>
    /// The native side holds this interface pointer and calls OnConnectionStatusChanged on it, so
    /// the managed object passed here must implement IMetadataProviderCallback.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCallback([In][MarshalAs(UnmanagedType.Interface)] IMetadataProviderCallback i_callback);
  }

  [ComImport]
  [Guid("A0043CDF-1DF3-4746-BA81-8267B4DF949A")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IMetadataProviderCallback
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnConnectionStatusChanged([In] bool i_isConnected);
  }

  /// <summary>
  /// COM interop does not carry the base interface's vtable slots into a derived .NET interface, so
  /// the six IRequest members are redeclared with new, in the same order, ahead of GetData;
  /// dropping or reordering them would send GetData to the wrong slot.
  /// </summary>
  [ComImport]
  [Guid("7F16F499-5BBF-46F4-B2DF-0CC12EA2B8E0")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IOptionSeriesRequest : IRequest
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    new string GetError();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new bool IsReady();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void SetCallback([In][MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void ResetCallback();

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

    [MethodImpl(MethodImplOptions.InternalCall)]
    new void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);

    /// <summary>
    /// Only a raw pointer and an element count cross here; the runtime does not marshal the
    /// buffer's contents, so the caller must read o_count elements from the pointer itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    IntPtr GetData(out int o_count);
  }

  /// <summary>
  /// Base contract shared by request objects: error text, a ready flag, callback registration and
  /// progress and timing queries, in this slot order.
  /// </summary>
  [ComImport]
  [Guid("187A5CA5-AF4F-457D-833A-A00247AE83EC")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IRequest
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetError();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool IsReady();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetCallback([In][MarshalAs(UnmanagedType.Interface)] IRequestCallback i_callback);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void ResetCallback();

    /// <summary>
    /// Progress is reported in chunks, for example 3 available out of 10 total while a response is
    /// still arriving.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetProgressState(out int o_pAvailableChunksCount, out int o_pTotalChunksCount);

    /// <summary>
    /// Both times come back as 64-bit values through out parameters, one for when the request was
    /// sent and one for when the response arrived.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetTimestamps(out long o_pRequestSentTime, out long o_pResponseReceivedTime);
  }

  /// <summary>
  /// Implemented on the managed side and invoked by the native side; OnProgress carries the same
  /// chunk counts that GetProgressState returns.
  /// </summary>
  [ComImport]
  [Guid("02844DF1-6CEC-486C-A368-F814303F718D")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [TypeIdentifier]
  public interface IRequestCallback
  {
    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnReady();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnUpdate();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void OnProgress([In] int i_availableChunksCount, [In] int i_totalChunksCount);
  }

  /// <summary>
  /// TypeIdentifier ties this struct to the matching type in the named type library by identity
  /// rather than by assembly; every field is a BSTR, laid out sequentially with 8-byte packing.
  /// </summary>
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentBasicInfo")]
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct InstrumentBasicInfo
  {
    [MarshalAs(UnmanagedType.BStr)]
    public string Alias;

    [MarshalAs(UnmanagedType.BStr)]
    public string AliasDescription;

    [MarshalAs(UnmanagedType.BStr)]
    public string Description;

    [MarshalAs(UnmanagedType.BStr)]
    public string name;

    [MarshalAs(UnmanagedType.BStr)]
    public string CountryCode;

    [MarshalAs(UnmanagedType.BStr)]
    public string Prefix;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentInfo")]
  public struct InstrumentInfo
  {
    /// <summary>
    /// Embedded inline, so its six BSTR fields occupy the start of this struct's layout rather than
    /// sitting behind a pointer.
    /// </summary>
    public InstrumentBasicInfo BasicInfo;

    public CommodityInfo Commodity;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaFullName;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaSourceFullName;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaSymbolPrefix;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaSymbolSuffix;

    [MarshalAs(UnmanagedType.BStr)]
    public string DialectDisplayName;

    [MarshalAs(UnmanagedType.BStr)]
    public string DialectPrefix;

    [MarshalAs(UnmanagedType.BStr)]
    public string Description;

    public int InstrumentId;

    public contracttype CSpecType;

    public int SymbolPrefixId;

    public int ListId;

    public int RelativeOrder;

    public double TickSize;

    public byte PriceScale;

    /// <summary>
    /// VariantBool makes this a 2-byte VARIANT_BOOL instead of the default 4-byte BOOL used for
    /// struct fields, which keeps the offsets of later fields aligned with the native layout.
    /// </summary>
    [MarshalAs(UnmanagedType.VariantBool)]
    public bool HasPriceTickOffset;

    [MarshalAs(UnmanagedType.VariantBool)]
    public bool CanTransmit;

    public DateTime ExpirationDateTime;

    public double StrikePrice;

    public int UnderlyingInstrumentId;

    /// <summary>
    /// A zero-initialized struct reads as None, since that member has value 0.
    /// </summary>
    public InstrumentResolutionResult ResolutionResult;

    public short LiquidityBandId;

    [MarshalAs(UnmanagedType.BStr)]
    public string LiquidityBandName;

    /// <summary>
    /// Variable-length data is carried as SAFEARRAYs typed by element, VT_R8 for doubles here and
    /// VT_BSTR and VT_DECIMAL for the strategy leg fields below.
    /// </summary>
    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
    public double[] TickBoundaries;

    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_R8)]
    public double[] TickSizes;

    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
    public string[] StrategyLegSymbols;

    [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DECIMAL)]
    public decimal[] StrategyLegTradeRatios;
  }

  /// <summary>
  /// Values follow declaration order, so IIRM_Normal is 0 and IIRM_NeedDerivatives is 1; a default
  /// params struct therefore asks for Normal mode.
  /// </summary>
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentInfoRequestMode")]
  public enum InstrumentInfoRequestMode
  {
    IIRM_Normal,
    IIRM_NeedDerivatives
  }

  /// <summary>
  /// The two VariantBool flags at the end must keep their marshaling attribute, or each would widen
  /// to 4 bytes and shift the native layout.
  /// </summary>
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentInfoRequestParams")]
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct InstrumentInfoRequestParams
  {
    public InstrumentInfoRequestType Type;

    public InstrumentInfoRequestMode Mode;

    public byte DialectCode;

    [MarshalAs(UnmanagedType.BStr)]
    public string PreferredCountries;

    [MarshalAs(UnmanagedType.BStr)]
    public string PreferredTypes;

    [MarshalAs(UnmanagedType.VariantBool)]
    public bool ResolveDeadInstrument;

    [MarshalAs(UnmanagedType.VariantBool)]
    public bool NeedUpdates;
  }

  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentInfoRequestType")]
  public enum InstrumentInfoRequestType
  {
    /// <summary>
    /// As the first member this is 0, so a default InstrumentInfoRequestParams selects this type.
    /// </summary>
    IIRT_DataDestribution,
    IIRT_Legacy
  }

  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentResolutionResult")]
  public enum InstrumentResolutionResult
  {
    None,
    Success,
    InvalidSymbol,
    UnexpectedError
  }

  /// <summary>
  /// Prefix and country code travel as BSTRs, and the list type is a single byte, so only values 0
  /// to 255 fit.
  /// </summary>
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.InstrumentsByPrefixRequestParams")]
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct InstrumentsByPrefixRequestParams
  {
    [MarshalAs(UnmanagedType.BStr)]
    public string Prefix;

    [MarshalAs(UnmanagedType.BStr)]
    public string CountryCode;

    public byte InstrumentListType;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.MarketStatusMappingMetadata")]
  public struct MarketStatusMappingMetadata
  {
    public int HeadendSourceId;

    public byte MarketStatusLevel;

    [MarshalAs(UnmanagedType.BStr)]
    public string MarketStatusLevelName;

    [MarshalAs(UnmanagedType.BStr)]
    public string MarketStatusValue;

    [MarshalAs(UnmanagedType.BStr)]
    public string MarketStatusText;
  }

  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.OptionSeries")]
  [StructLayout(LayoutKind.Sequential, Pack = 8)]
  public struct OptionSeries
  {
    public int id;

    public DateTime ExpirationDateTime;

    [MarshalAs(UnmanagedType.BStr)]
    public string DisplaySymbol;

    [MarshalAs(UnmanagedType.BStr)]
    public string Description;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaCountryCode;

    [MarshalAs(UnmanagedType.BStr)]
    public string QuareviaSymbolPrefix;

    public int Month;

    public int Year;

    [MarshalAs(UnmanagedType.VariantBool)]
    public bool HasTradableInstruments;
  }

  /// <summary>
  /// Apart from Undefined, every member is a distinct single bit, so several kinds can be combined
  /// in one int, for example Futures | Options = 4 + 128 = 132.
  /// </summary>
  [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.contracttype")]
  public enum contracttype
  {
    Undefined,
    Cashes = 1,
    Currencies = 2,
    Futures = 4,
    Indices = 8,
    Reports = 16,
    Stocks = 32,
    FixedIncomes = 64,
    Options = 128
  }
}
