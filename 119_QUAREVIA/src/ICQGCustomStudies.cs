/*
 * Declares an enumerable COM collection interface that adds a lookup of single items by string id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, Guid("6F48EEAD-84AE-49D8-B4A3-6CC2DB110A0C"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGCustomStudies : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of an id-indexed property at DispId 1. The id is passed as a BSTR,
        /// and the item is returned as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGCustomStudy get_ItemById([In, MarshalAs(UnmanagedType.BStr)] string id_);
    }
}
