#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Runtime-backed wrapper for a collection of yields collections. Each item is a
    /// QUAREVIAYields, looked up by string id or reached by enumeration.
    /// </summary>
    [ComImport()]
    [Guid("3CFFF20F-800C-42CF-9742-4AB8377498E3")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIAYieldsCollectionClass : ICQGYieldsCollection, QUAREVIAYieldsCollection, System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Returns the yields set for a string id, passed as a BSTR through dispatch id 1. What
        /// happens for an unknown id is decided by the COM object.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern QUAREVIAYields get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
        
        /// <summary>
        /// DISPID_NEWENUM (-4). The custom marshaler turns IEnumVARIANT into IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
