/*
 * Declares the runtime-created COM class for transactions, which implements both collection
 * interfaces and IEnumerable. Its extern members run in the COM object, and items are reached by
 * position or by enumeration.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    [ComImport()]
    [Guid("51957A62-BF4B-4F1A-A8B1-C856F5024FE2")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIATransactionsClass : ICQGTransactions, QUAREVIATransactions, System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Looks up a transaction by integer position. Any range check happens in the COM object.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern QUAREVIATransaction get_ItemByIndex([In] int index_);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
