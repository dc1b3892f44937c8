/*
 * Declares a hidden, dual COM interface, identified by its Guid, whose single declared member
 * makes the collection enumerable from .NET.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("EE5380E3-0249-4E97-AB30-4516775D7064"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGCommodities : IEnumerable
    {
        /// <summary>
        /// InternalCall leaves the body to the runtime's COM call. The returned IEnumVARIANT is
        /// wrapped by the marshaler as an IEnumerator.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
