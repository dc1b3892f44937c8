/*
 * Declares an enumerable COM interface for a collection of definitions, with a lookup by name
 * alongside the new-enum member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("5E76A014-779A-4C96-A80B-E24A28F266D3"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGConditionDefinitions : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// SpecialName with the get_ prefix makes this the getter of a property indexed by name.
        /// The name is sent as a BSTR, and the result arrives as a COM interface pointer typed as
        /// the declared interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(1), SpecialName, MethodImpl(MethodImplOptions.InternalCall)]
        CQGConditionDefinition get_ItemByName([MarshalAs(UnmanagedType.BStr), In] string condition_name);
    }
}
