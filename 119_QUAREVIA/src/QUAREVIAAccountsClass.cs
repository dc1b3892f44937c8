/*
 * Wraps a COM collection of QUAREVIAAccount objects. Accounts can be added, enumerated with
 * foreach, and looked up either by position or by an FCM account id together with a numeric
 * fcm_id.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("F70BEB3E-423E-427C-A2C5-E60EFCD6CA04")]
    public class QUAREVIAAccountsClass : ICQGAccounts, QUAREVIAAccounts, IEnumerable
    {
        // Methods
        [DebuggerStepThrough, DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Add([In, MarshalAs(UnmanagedType.Interface)] QUAREVIAAccount quarevia_account);
        /// <summary>
        /// DispId -4 marks the standard COM new-enum member, and the custom marshaler turns the
        /// returned IEnumVARIANT into an IEnumerator, which lets foreach walk the accounts.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough]
        public virtual extern IEnumerator GetEnumerator();
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DebuggerStepThrough, DispId(3)]
        public virtual extern QUAREVIAAccount get_ItemByIndex([In] int index_);
        /// <summary>
        /// Getter of an indexed property: the string id goes as a BSTR and the int id goes as is,
        /// and both are handed to the COM object for the lookup.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DebuggerStepThrough, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(1)]
        public virtual extern QUAREVIAAccount get_ItemByFCM([In, MarshalAs(UnmanagedType.BStr)] string fcm_account_id, [In] int fcm_id);
    }
}
