/*
 * Declares an enumerable COM interface for definitions with two ways to look one up: by name at
 * DispId 1 and by abbreviation at DispId 2. Each lookup is a separate indexed-property getter, so
 * they do not share a dispatch slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("76E52203-E044-40DA-8723-AD0234134DF7"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGCustomStudyDefinitions : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// The name is sent as a BSTR. The matching definition returns as a COM interface pointer
        /// typed as the declared interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGCustomStudyDefinition get_ItemByName([In, MarshalAs(UnmanagedType.BStr)] string custom_study_name);

        /// <summary>
        /// This lookup uses DispId 2 and takes the abbreviation as a BSTR, returning the same
        /// interface type as the name lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGCustomStudyDefinition get_ItemByAbbreviation([In, MarshalAs(UnmanagedType.BStr)] string custom_study_abbreviation);
    }
}
