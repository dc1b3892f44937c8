/*
 * Declares an enumerable COM collection interface that also looks up a single item by its
 * abbreviation string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("13D2C727-634F-4F12-A5A2-AFDE11AC69B9")]
    public interface ICQGDataSources : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of a property indexed by abbreviation at DispId 1. The string goes
        /// out as a BSTR, and the item returns as a COM interface pointer.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGDataSource get_ItemByAbbreviation([MarshalAs(UnmanagedType.BStr), In] string data_source_abbreviation);
    }
}
