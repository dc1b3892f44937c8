/*
 * Declares a COM collection interface that is enumerable and also offers named tags and a date
 * lookup. Both Tag accessors use DispId 6, so COM treats them as one property indexed by the tag
 * name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections;

namespace QUAREVIA
{
    [Guid("74A3FDAF-A51B-4ADD-8554-07F4153427C2"), ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGCondition : IEnumerable
    {
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// The name goes out as a BSTR. The VARIANT result comes back as a boxed .NET object that
        /// the caller must cast.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6), SpecialName]
        object get_Tag([MarshalAs(UnmanagedType.BStr), In] string tag_name);

        /// <summary>
        /// This is the write side of the same DispId 6 property. The value is packed into a
        /// VARIANT, so it needs an automation-compatible type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6), SpecialName]
        void set_Tag([MarshalAs(UnmanagedType.BStr), In] string tag_name, [MarshalAs(UnmanagedType.Struct), In] object pVal);

        /// <summary>
        /// The DateTime is marshaled as an OLE automation date. The int index comes back as the
        /// component returns it.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        int IndexForDate([In] DateTime date_);
    }
}
