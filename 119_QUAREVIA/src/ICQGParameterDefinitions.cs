using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGParameterDefinitionsClass, parameter definitions looked up by
    /// name. The Guid is generated.
    /// </summary>
    [ComImport, Guid("25B0C0D4-8C75-4287-AE4E-62C9805C659B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGParameterDefinitions : IEnumerable
    {
        /// <summary>
        /// DISPID_NEWENUM. The custom marshaler hands the IEnumVARIANT on as an IEnumerator, and
        /// "new" makes foreach bind here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Indexed ItemByName getter; the name is passed as a BSTR.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGParameterDefinition get_ItemByName([In, MarshalAs(UnmanagedType.BStr)] string parameter_name);
    }
}
