/*
 * Declares a COM interface for one advanced study. The study is enumerable, stores and reads named
 * tag values of any variant type, and maps a date to an integer index.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("201C1944-C036-4448-8C40-BB964B71CE9E")]
    public interface ICQGAdvancedStudy : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// get_Tag and set_Tag share dispatch id 7, so under late binding they are the read and
        /// write sides of one property keyed by tag_name. The value travels as a VARIANT.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void set_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name, [In] [MarshalAs(UnmanagedType.Struct)] object pVal);
        
        /// <summary>
        /// The interop layer converts the DateTime to a COM date before the call.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IndexForDate([In] System.DateTime date_);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
