/*
 * Declares an enumerable COM interface that also carries named tags and a date lookup. Here the
 * tag property sits at DispId 7 and the date lookup at DispId 11, not at the numbers used by the
 * similar interfaces.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("46E0172C-EFDB-4F8D-BC46-0FF42B945DDD"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGCustomStudy : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// This is the getter of the property indexed by tag name. The VARIANT result arrives boxed
        /// as an object for the caller to cast.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), SpecialName, DispId(7)]
        object get_Tag([MarshalAs(UnmanagedType.BStr), In] string tag_name);

        /// <summary>
        /// This is the setter of the same DispId 7 property. The value is marshaled as a VARIANT,
        /// so it must be an automation-compatible type.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        void set_Tag([MarshalAs(UnmanagedType.BStr), In] string tag_name, [In, MarshalAs(UnmanagedType.Struct)] object pVal);

        /// <summary>
        /// The DateTime crosses as an OLE automation date, and the int result is returned from the
        /// component as is.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        int IndexForDate([In] DateTime date_);
    }
}
