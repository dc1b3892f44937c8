/*
 * Declares an enumerable COM collection interface whose items can also be fetched by a double
 * price through an indexed-property getter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("756FE037-BDBE-4CD2-95B5-0E4132E332C8"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICQGDOMQuotes : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Callers that omit the second argument pass true, because the optional default is applied
        /// at the call site. Both arguments travel by value, and the result returns as a COM
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGQuote get_ItemByPrice([In] double price_, [In] bool round_to_better = true);
    }
}
