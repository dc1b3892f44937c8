/*
 * Declares a COM interface for an algorithmic order definition whose single member appends a
 * string value.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("F2B0FBFE-3DB2-45E1-AA63-18D059818F84")]
    public interface ICQGAlgorithmicOrderDefinition
    {
        
        /// <summary>
        /// Each call sends one value as a BSTR.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddValue([In] [MarshalAs(UnmanagedType.BStr)] string value_);
    }
}
#pragma warning restore 1591
