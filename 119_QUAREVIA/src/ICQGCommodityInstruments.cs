/*
 * Declares a hidden, dual COM interface that is bound by Guid and gives .NET callers foreach
 * access to the collection through one enumerator member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("C1C22A85-589A-414D-87D8-35936103C270")]
    public interface ICQGCommodityInstruments : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the COM new-enum slot. The marshaler adapts the IEnumVARIANT it returns
        /// into an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
