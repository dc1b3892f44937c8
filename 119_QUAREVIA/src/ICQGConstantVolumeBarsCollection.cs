/*
 * Declares an enumerable COM collection interface whose items can also be fetched one at a time by
 * a string id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("89E06DC4-6F1C-4FF1-A43E-ED78254C4986"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGConstantVolumeBarsCollection : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of a property indexed by id, at DispId 1. The id travels as a BSTR,
        /// and the item returns as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGConstantVolumeBars get_ItemById([In, MarshalAs(UnmanagedType.BStr)] string id_);
    }
}
