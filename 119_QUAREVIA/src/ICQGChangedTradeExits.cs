/*
 * Declares a hidden, dual COM interface that is bound through its Guid and exposes only
 * enumeration, so callers can foreach over the collection's items.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("89AEAA0F-54FA-4F00-83A6-B5166D4BC910")]
    public interface ICQGChangedTradeExits : IEnumerable
    {
        /// <summary>
        /// The marshaler turns the component's IEnumVARIANT into an IEnumerator, and DispId -4 lets
        /// late-bound clients find it as the new-enum member.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
