/*
 * Wraps a COM collection of QUAREVIAAdvancedStudyDefinition objects that can be enumerated with
 * foreach or searched by abbreviation or by name. Each lookup is a separate indexed-property
 * getter forwarded to the COM object.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    [ComImport, Guid("FCC2A660-0FA7-4337-AC89-EC9BA4C012A8"), ClassInterface(ClassInterfaceType.None)]
    public class QUAREVIAAdvancedStudyDefinitionsClass : ICQGAdvancedStudyDefinitions, QUAREVIAAdvancedStudyDefinitions, IEnumerable
    {
        // Methods
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(-4)]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// Lookup by abbreviation uses dispatch id 3 and lookup by name uses id 2; in both, the
        /// string is sent as a BSTR and the result comes back as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(3), DebuggerStepThrough]
        public virtual extern QUAREVIAAdvancedStudyDefinition get_ItemByAbbreviation([In, MarshalAs(UnmanagedType.BStr)] string advanced_study_abbreviation);
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), SpecialName, DispId(2), DebuggerStepThrough]
        public virtual extern QUAREVIAAdvancedStudyDefinition get_ItemByName([In, MarshalAs(UnmanagedType.BStr)] string advanced_study_name);
    }
}
