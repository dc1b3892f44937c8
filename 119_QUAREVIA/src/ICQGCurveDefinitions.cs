/*
 * Declares an enumerable COM interface for definitions, with lookup by name at DispId 1 beside
 * enumeration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3AEA2907-6AC4-4EBC-AD03-18927F2DA5B3")]
    public interface ICQGCurveDefinitions : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of a name-indexed property. The name goes out as a BSTR, and the
        /// definition comes back as a COM interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGCurveDefinition get_ItemByName([In, MarshalAs(UnmanagedType.BStr)] string curve_name);
    }
}
