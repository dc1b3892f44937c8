/*
 * Declares an enumerable COM collection of algorithmic order properties. Its single member yields
 * the COM enumerator as a .NET IEnumerator.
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
    [Guid("1F8D3D22-3F06-411E-9572-2434F9506A26")]
    public interface ICQGAlgorithmicOrderProperties : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Dispatch id -4 is the COM new-enum id. The new keyword replaces the inherited
        /// IEnumerable method so that the marshaled version is used.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
