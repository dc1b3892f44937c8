/*
 * Holds one contract's id, names, error text, expiration, tick size and display settings in a
 * COM-visible struct with sequential layout. String fields marshal as BSTR, TickSize as an 8-byte
 * double and DisplayPrecision as a single unsigned byte. Two computed properties derive the
 * resolution state from FullName and Error.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    /// <summary>
    /// Class encapsulates all contract data.
    /// </summary>
    [DebuggerDisplay("RawName={RawName}, FullName={FullName}")]
    [StructLayout(LayoutKind.Sequential)]
    [ComVisible(true)]
    public struct Contract
    {
        public int ContractId;
        [MarshalAs(UnmanagedType.BStr)]
        public string RawName;
        [MarshalAs(UnmanagedType.BStr)]
        public string FullName;
        [MarshalAs(UnmanagedType.BStr)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.BStr)]
        public string CommodityName;
        [MarshalAs(UnmanagedType.BStr)]
        public string Error;
        public DateTime Expiration;
        /// <summary>
        /// By default the instrument tick size; Points/days scales require user customization of this field to provide some meaningful results.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public Double TickSize;
        public ContractScale DisplayScale;
        [MarshalAs(UnmanagedType.U1)]
        public byte DisplayPrecision;

        /// <summary>
        /// True once FullName holds text, whatever Error contains.
        /// </summary>
        public Boolean IsResolved
        {
            [DebuggerStepThrough]
            get
            {
                return (!string.IsNullOrEmpty(FullName));
            }
        }

        /// <summary>
        /// True only while FullName and Error are both null or empty, as in a default struct. A
        /// contract with an Error but no FullName is neither resolving nor resolved.
        /// </summary>
        public Boolean IsResolving
        {
            [DebuggerStepThrough]
            get
            {
                return string.IsNullOrEmpty(FullName) && string.IsNullOrEmpty(Error);
            }
        }
    }
}
