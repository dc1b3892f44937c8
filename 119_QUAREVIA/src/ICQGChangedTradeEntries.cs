/*
 * Declares a hidden, dual COM interface that the runtime binds to the component through its Guid.
 * Its single member lets .NET code walk the collection with foreach.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, Guid("B6A7D177-86D9-42A8-8B88-947F208D824E"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGChangedTradeEntries : IEnumerable
    {
        /// <summary>
        /// DispId -4 marks the standard COM new-enum member. The custom marshaler wraps the
        /// IEnumVARIANT it returns as an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
