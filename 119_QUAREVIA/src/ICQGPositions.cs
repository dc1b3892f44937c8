using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGPositionsClass, positions looked up by index. The Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("37009778-3839-4261-A02D-F2F821E070DE"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGPositions : IEnumerable
    {
        /// <summary>
        /// DISPID_NEWENUM. The custom marshaler hands the IEnumVARIANT on as an IEnumerator, and
        /// "new" makes foreach bind here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Indexed ItemByIndex getter. The index range and base are the COM side's.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGPosition get_ItemByIndex([In] int index_);
    }
}
