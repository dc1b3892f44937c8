/*
 * Declares an enumerable COM interface for a set of bars that can also hold named tags. The paired
 * Tag accessors share DispId 6, so they form one property indexed by the tag name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("6C1D5C43-9A4F-441E-82D0-2F8AB9DADC09")]
    public interface ICQGConstantVolumeBars : IEnumerable
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// The result is a VARIANT unboxed into an object, so callers must cast it to the expected
        /// type.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Struct)]
        object get_Tag([MarshalAs(UnmanagedType.BStr), In] string tag_name);

        /// <summary>
        /// This is the setter of the DispId 6 property. The value is converted to a VARIANT, so
        /// only automation-compatible types can be stored.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Tag([In, MarshalAs(UnmanagedType.BStr)] string tag_name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);
    }
}
