using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGOrderPropertiesClass, an enumerable set of order properties.
    /// CQGOrderPropertiesClass declares only the enumerator, so that is all this interface holds;
    /// its Guid is generated.
    /// </summary>
    [ComImport, Guid("3642C43E-1958-4095-ACF4-06D01E51C895"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGOrderProperties : IEnumerable
    {
        /// <summary>
        /// DISPID_NEWENUM. The custom marshaler hands the IEnumVARIANT on as an IEnumerator, and
        /// "new" makes foreach bind here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
