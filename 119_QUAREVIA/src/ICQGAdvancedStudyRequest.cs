/*
 * Declares a COM interface for a study request that takes curve keys as VARIANT values. Callers
 * can add a curve and then check whether a given key is included.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("F6C504AC-8223-42FE-B55B-F47C271A3123")]
    public interface ICQGAdvancedStudyRequest
    {
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void IncludeCurve([In] [MarshalAs(UnmanagedType.Struct)] object curve_key);
        
        /// <summary>
        /// Takes the same VARIANT key form as IncludeCurve and returns a COM boolean converted to
        /// bool.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool IsCurveIncluded([In] [MarshalAs(UnmanagedType.Struct)] object curve_key);
    }
}
#pragma warning restore 1591
