/*
 * Declares a non-enumerable COM interface with two methods that take a curve key. One submits a
 * key, and the other returns a bool about a key.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3EA4072D-7522-4A07-9362-9FB992DA2B5C")]
    public interface ICQGCustomStudyRequest
    {
        /// <summary>
        /// The key is marshaled as a VARIANT, so any automation-compatible value can be passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void IncludeCurve([In, MarshalAs(UnmanagedType.Struct)] object curve_key);

        /// <summary>
        /// A C# bool on a COM interface is marshaled as VARIANT_BOOL by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
        bool IsCurveIncluded([In, MarshalAs(UnmanagedType.Struct)] object curve_key);
    }
}
