/*
 * Declares an enumerable COM collection interface that adds a lookup by string id next to
 * enumeration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("20257A63-6413-4DA8-AD35-C899DC2EAD07"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGConditions : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of an id-indexed property at DispId 1. The id is sent as a BSTR, and
        /// the returned COM interface pointer is wrapped as the declared type.
        /// </summary>
        [DispId(1), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGCondition get_ItemById([MarshalAs(UnmanagedType.BStr), In] string id_);
    }
}
