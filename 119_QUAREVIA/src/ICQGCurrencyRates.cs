/*
 * Declares a hidden, dual COM interface, bound by its Guid, whose single member lets .NET code
 * enumerate the collection with foreach.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("0B5ED36D-C0CF-42A4-8B92-8BBCA9C97DDC")]
    public interface ICQGCurrencyRates : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM new-enum slot. The marshaler wraps the IEnumVARIANT it returns as
        /// an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
