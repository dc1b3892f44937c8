/*
 * Declares a hidden, dual COM interface that is bound by Guid and exposes only enumeration of its
 * items to .NET callers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("172A1395-9AF6-489D-B53B-B9C10D497446"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGCurveHeaders : IEnumerable
    {
        /// <summary>
        /// The marshaler adapts the component's IEnumVARIANT to an IEnumerator, and DispId -4 marks
        /// this as the new-enum member.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
