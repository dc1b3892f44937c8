using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGPointAndFigureBarsCollectionClass, point-and-figure bar requests
    /// looked up by id. The Guid is generated.
    /// </summary>
    [ComImport, Guid("294C5060-73DC-421F-9051-C241B4FA009B"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGPointAndFigureBarsCollection : IEnumerable
    {
        /// <summary>
        /// DISPID_NEWENUM. The custom marshaler hands the IEnumVARIANT on as an IEnumerator, and
        /// "new" makes foreach bind here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        /// <summary>
        /// Indexed ItemById getter; the id is passed as a BSTR.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGPointAndFigureBars get_ItemById([In, MarshalAs(UnmanagedType.BStr)] string id_);
    }
}
