/*
 * Declares a hidden, dual COM interface, identified by its Guid, that lets .NET code foreach over
 * the collection through one enumerator member.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, Guid("CFE5790C-5DE3-4B49-8862-5E703AC02907"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGCurves : IEnumerable
    {
        /// <summary>
        /// InternalCall hands the call to the runtime's COM layer. The IEnumVARIANT result is
        /// wrapped by the marshaler as an IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
