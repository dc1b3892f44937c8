/*
 * Declares a COM collection of accounts that also accepts new accounts through Add. Accounts can
 * be looked up by a string account id paired with an integer id, or by position. They can also be
 * enumerated with foreach.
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
    [Guid("CBFA3C2A-3548-4CB6-AFFD-E184F7B8BC01")]
    public interface ICQGAccounts : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// The lookup needs both the string account id and the integer fcm_id. The result comes
        /// back as a COM interface pointer typed as QUAREVIAAccount.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAccount get_ItemByFCM([In] [MarshalAs(UnmanagedType.BStr)] string fcm_account_id, [In] int fcm_id);
        
        /// <summary>
        /// Looks up an account by integer position. The valid index range is set by the COM object
        /// and is not checked on the .NET side.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        QUAREVIAAccount get_ItemByIndex([In] int index_);
        
        /// <summary>
        /// Passes the account to the COM collection as an interface pointer.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Add([In] [MarshalAs(UnmanagedType.Interface)] QUAREVIAAccount quarevia_account);
        
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
#pragma warning restore 1591
