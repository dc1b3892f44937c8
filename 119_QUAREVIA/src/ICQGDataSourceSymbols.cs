/*
 * Declares a hidden, dual COM interface, bound by its Guid, whose single member makes the
 * collection enumerable with foreach.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("8F94F6E6-0462-4FA8-8974-295924D90B41"), ComImport]
    public interface ICQGDataSourceSymbols : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM new-enum member. The custom marshaler turns its IEnumVARIANT into
        /// an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        new IEnumerator GetEnumerator();
    }
}
