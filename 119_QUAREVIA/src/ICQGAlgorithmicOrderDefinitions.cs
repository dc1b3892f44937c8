/*
 * Declares a COM collection of algorithmic order definitions. It creates new definition objects,
 * accepts definitions through Add, and can be walked with foreach.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("66B04E87-816D-4EFC-AA43-87E14716B43B")]
    public interface ICQGAlgorithmicOrderDefinitions : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Takes no arguments and returns a definition object from the COM side. CreateDefinition
        /// and Add are separate calls.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAlgorithmicOrderDefinition CreateDefinition();
        
        /// <summary>
        /// Accepts the same definition type that CreateDefinition returns, passed as an interface
        /// pointer.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Add([In] [MarshalAs(UnmanagedType.Interface)] QUAREVIAAlgorithmicOrderDefinition definition_);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
