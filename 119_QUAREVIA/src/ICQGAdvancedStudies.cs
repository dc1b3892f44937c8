/*
 * Declares a COM collection of advanced studies. Each study can be reached by string id, or
 * through foreach via the marshaled enumerator.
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
    [Guid("9B51BFBF-061F-4196-BAF0-C244A27E6EC8")]
    public interface ICQGAdvancedStudies : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// The id is sent as a BSTR, and the matching study returns as a QUAREVIAAdvancedStudy
        /// interface.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAdvancedStudy get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
        
        /// <summary>
        /// Dispatch id -4 marks the COM enumerator, which the custom marshaler exposes as an
        /// IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
