using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The default interface of CQGOrdersClass: a collection of orders with filters that each
    /// return a new CQGOrders. The members are those CQGOrdersClass declares; the Guid is
    /// generated.
    /// </summary>
    [ComImport, Guid("835A359A-8ECF-4F61-84DE-1DA05D34ADB5"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICQGOrders : IEnumerable
    {
        /// <summary>
        /// DISPID_NEWENUM. The custom marshaler hands the IEnumVARIANT on as an IEnumerator, and
        /// "new" makes foreach bind here.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();

        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectByInstrumentName([In, MarshalAs(UnmanagedType.BStr)] string instrument_name);

        /// <summary>
        /// tag_value is optional; left out, the empty string is passed as the VARIANT.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectByTag([In, MarshalAs(UnmanagedType.BStr)] string tag_name, [In, MarshalAs(UnmanagedType.Struct), Optional, DefaultParameterValue("")] object tag_value);

        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectByOrderType([In] eOrderType order_type);

        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectByOrderStatus([In] eOrderStatus order_status);

        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectBySide([In] eOrderSide order_side);

        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void AddToLiveOrders();

        /// <summary>
        /// Indexed ItemByGuid getter: the order with the given id, passed as a BSTR.
        /// </summary>
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall), SpecialName]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrder get_ItemByGuid([In, MarshalAs(UnmanagedType.BStr)] string order_guid);

        /// <summary>
        /// property_value travels as a VARIANT, so its runtime type decides what is compared.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CQGOrders SelectByProperty([In] eOrderProperty property_type, [In, MarshalAs(UnmanagedType.Struct)] object property_value);
    }
}
