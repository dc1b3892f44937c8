/*
 * Declares the runtime-created COM class for yields. It maps a date to an index, reads and writes
 * named tag values as VARIANTs, and enumerates through the marshaled IEnumVARIANT. All of its
 * members are extern and are carried out by the COM object.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    [ComImport()]
    [Guid("49754487-4C28-443F-A8F5-00F679D2AEEE")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIAYieldsClass : ICQGYields, QUAREVIAYields, System.Collections.IEnumerable
    {
        
        /// <summary>
        /// The DateTime argument is marshaled to a COM date, and the returned int is the index
        /// chosen by the COM object.
        /// </summary>
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int IndexForDate([In] System.DateTime date_);
        
        /// <summary>
        /// get_Tag and set_Tag both use dispatch id 6, making them the get and put sides of one tag
        /// property keyed by tag_name.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void set_Tag([In] [MarshalAs(UnmanagedType.BStr)] string tag_name, [In] [MarshalAs(UnmanagedType.Struct)] object pVal);
        
        /// <summary>
        /// Dispatch id -4 is the standard enumerator id, exposed here as an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
