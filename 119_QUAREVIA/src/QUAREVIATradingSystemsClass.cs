/*
 * Declares the runtime-created COM class for trading systems, which implements both collection
 * interfaces and IEnumerable. Its extern members are carried out by the COM object, not by .NET
 * code. Items can be looked up by string id or enumerated.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// ClassInterfaceType.None means no automatic class interface is generated, so callers reach
    /// the members only through the listed interfaces.
    /// </summary>
    [ComImport()]
    [Guid("7B0F1454-9AC0-4E48-8384-336363C80029")]
    [ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIATradingSystemsClass : ICQGTradingSystems, QUAREVIATradingSystems, System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Looks up a trading system by a string id sent as a BSTR.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern QUAREVIATradingSystem get_ItemById([In] [MarshalAs(UnmanagedType.BStr)] string id_);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
