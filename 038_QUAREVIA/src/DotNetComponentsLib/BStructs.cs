/*
 * Defines value types whose managed layout mirrors native structs field for field, together with
 * one result enum. The dialect requests return DialectMetadata and DialectUserInterfaceInfo by
 * value. Sequential layout with Pack = 8 keeps declaration order and aligns 8-byte fields, so
 * adding, removing or reordering any field changes offsets the native side relies on.
 */
using System;
using System.Runtime.InteropServices;

namespace DotNetComponentsLib
{
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.CommodityInfo")]
    public struct CommodityInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string ContractSize;
        [MarshalAs(UnmanagedType.BStr)]
        public string currency;
        [MarshalAs(UnmanagedType.BStr)]
        public string LimitMove;
        [MarshalAs(UnmanagedType.BStr)]
        public string Note;
        [MarshalAs(UnmanagedType.BStr)]
        public string QuotedIn;
        [MarshalAs(UnmanagedType.I4)]
        public int ExchangeId;
        [MarshalAs(UnmanagedType.I4)]
        public int LookupExchangeId;
        [MarshalAs(UnmanagedType.I4)]
        public int InitialMargin;
        [MarshalAs(UnmanagedType.I4)]
        public int MaintenanceMargin;
        /// <summary>
        /// With Pack = 8, this first double starts on an 8-byte boundary. On 64-bit, five BSTR
        /// pointers and four ints take 5×8 + 4×4 = 56 bytes, so no padding is needed. On 32-bit
        /// they take 36 bytes, so four bytes of padding come first.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double MinTickSize;
        [MarshalAs(UnmanagedType.R8)]
        public double TickValue;
        [MarshalAs(UnmanagedType.I4)]
        public int FractionalVolumeScaleExponent;
        [MarshalAs(UnmanagedType.I4)]
        public int OptionStyle;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.ContributorInfo")]
    public struct ContributorInfo
    {
        [MarshalAs(UnmanagedType.I4)]
        public int id;
        [MarshalAs(UnmanagedType.BStr)]
        public string name;
        [MarshalAs(UnmanagedType.BStr)]
        public string Description;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)]
        public int[] ExchangeIds;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)]
        public int[] InternalIds;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.DialectMetadata")]
    public struct DialectMetadata
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte DialectCode;
        /// <summary>
        /// VARIANT_BOOL occupies two bytes and uses -1 for true, unlike the one-byte DialectCode
        /// before it.
        /// </summary>
        [MarshalAs(UnmanagedType.VariantBool)]
        public bool FallbackToQUAREVIADialect;
        [MarshalAs(UnmanagedType.BStr)]
        public string RegularExpression;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.DialectUserInterfaceInfo")]
    public struct DialectUserInterfaceInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Revision;
        [MarshalAs(UnmanagedType.U1)]
        public byte DialectCode;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        public byte[] DialectUserInterfaceData;
        /// <summary>
        /// The enum crosses as a 4-byte integer, so the native value must be 0, 1 or 2 to match a
        /// named member.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public DialectUserInterfaceResponseResult ResponseResult;
    }

    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.DialectUserInterfaceResponseResult")]
    public enum DialectUserInterfaceResponseResult : int
    {
        /// <summary>
        /// A zero-filled struct reads as DUI_None, which keeps an unset result distinct from both
        /// success and error.
        /// </summary>
        DUI_None = 0,
        DUI_Success = 1,
        DUI_Error = 2,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.ExchangeInfo")]
    public struct ExchangeInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Abbreviation;
        [MarshalAs(UnmanagedType.I4)]
        public int id;
        [MarshalAs(UnmanagedType.BStr)]
        public string name;
        [MarshalAs(UnmanagedType.I4)]
        public int TypeMask;
        [MarshalAs(UnmanagedType.U1)]
        public byte DisplayType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    [TypeIdentifier("DE2D6345-1E1C-4B3D-BA0E-3A25AE34C072", "DotNetComponentsLib.FuturesContractInfo")]
    public struct FuturesContractInfo
    {
        /// <summary>
        /// With no MarshalAs attribute, a DateTime in a marshaled struct is converted to and from
        /// an OLE Automation DATE, an 8-byte double.
        /// </summary>
        public DateTime ExpirationDate;
        public DateTime FirstNoticeDate;
        [MarshalAs(UnmanagedType.VariantBool)]
        public bool HasDerivatives;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
        public string[] DeliverableBondFullSymbols;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_I4)]
        public int[] DeliverableBondExchageIds;
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]
        public string[] StrategyLegSymbols;
        /// <summary>
        /// Each element crosses as a 16-byte DECIMAL.
        /// </summary>
        [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_DECIMAL)]
        public decimal[] StrategyLegTradeRatios;
        /// <summary>
        /// The resolution result is marshaled as a 4-byte integer.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public InstrumentResolutionResult ResolutionResult;
    }
}
