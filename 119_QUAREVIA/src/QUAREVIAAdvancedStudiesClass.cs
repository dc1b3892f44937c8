/*
 * Wraps a COM collection of QUAREVIAAdvancedStudy objects that can be enumerated with foreach or
 * looked up by a string id.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    [ComImport, Guid("F2CC525A-EF90-4E2B-A521-E6A6FD7EBFA3"), ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIAAdvancedStudiesClass : ICQGAdvancedStudies, QUAREVIAAdvancedStudies, IEnumerable
    {
        // Methods
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(-4)]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// SpecialName marks this as the getter of an indexed property; the id crosses as a BSTR
        /// and the study comes back as a COM interface wrapped by the runtime.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DebuggerStepThrough, DispId(1)]
        public virtual extern QUAREVIAAdvancedStudy get_ItemById([In, MarshalAs(UnmanagedType.BStr)] string id_);
    }
}
