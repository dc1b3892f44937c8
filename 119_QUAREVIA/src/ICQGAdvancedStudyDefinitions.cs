/*
 * Declares a COM collection of advanced study definitions. It offers enumeration and two lookups,
 * one by full name and one by abbreviation. Both lookups return the same definition type.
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
    [Guid("192436DE-02CE-4F91-A1ED-5E60359E758D")]
    public interface ICQGAdvancedStudyDefinitions : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Takes the study name as a BSTR and returns the definition as a COM interface.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAdvancedStudyDefinition get_ItemByName([In] [MarshalAs(UnmanagedType.BStr)] string advanced_study_name);
        
        /// <summary>
        /// This lookup uses its own dispatch id, 3, distinct from the by-name lookup, so the two
        /// lookups cannot be swapped without breaking binding.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAdvancedStudyDefinition get_ItemByAbbreviation([In] [MarshalAs(UnmanagedType.BStr)] string advanced_study_abbreviation);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
