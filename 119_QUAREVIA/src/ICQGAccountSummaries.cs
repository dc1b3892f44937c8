/*
 * Declares an enumerable COM view over account summaries. Its single member hands back the COM
 * enumerator as a .NET IEnumerator, so callers can walk the summaries with foreach.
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
    [Guid("4C45599A-31A9-4E68-806D-23D58740E5E9")]
    public interface ICQGAccountSummaries : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Dispatch id -4 is the standard COM new-enum id. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, and new hides the inherited IEnumerable member.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
