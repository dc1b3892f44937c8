/*
 * Declares an enumerable COM collection of bar timestamps. Its single member yields the COM
 * enumerator as a .NET IEnumerator.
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
    [Guid("2A11E86F-5EC5-4226-9DBB-52AAC1FBA6BA")]
    public interface ICQGBarsTimestamps : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Dispatch id -4 is the COM new-enum id. The custom marshaler turns the returned
        /// IEnumVARIANT into an IEnumerator for foreach.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
