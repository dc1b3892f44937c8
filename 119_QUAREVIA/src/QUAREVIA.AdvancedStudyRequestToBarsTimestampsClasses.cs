/*
 * Declares managed wrappers for four COM classes so .NET code can create them and call their
 * members. Each class is marked as a COM import with a fixed GUID, and all its methods are extern,
 * so the runtime forwards each call to the underlying COM object rather than running managed code.
 * The three collection classes expose their items to foreach through a DISPID_NEWENUM enumerator.
 */
namespace QUAREVIA
{
    /// <summary>
    /// Because of ComImport, constructing this class with new activates the COM object registered
    /// under this GUID. ClassInterfaceType.None exposes no class interface, so callers reach
    /// members through the implemented interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("E4ADAEF6-5DA5-4D19-8CE2-641D4E8525CD")]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGAdvancedStudyRequestClass : ICQGAdvancedStudyRequest, CQGAdvancedStudyRequest
    {
        /// <summary>
        /// InternalCall with extern means there is no managed body; the runtime dispatches the call
        /// to the COM object, and DispId 15 identifies the member for late-bound IDispatch callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(15)]
        public virtual extern void IncludeCurve([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object curve_key);

        /// <summary>
        /// The key is marshaled as a VARIANT in the same way as in IncludeCurve, so the same key
        /// object works for both calls; the result comes back as a managed bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern bool IsCurveIncluded([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object curve_key);
    }
    
    /// <summary>
    /// Implements IEnumerable alongside its COM interfaces so foreach can walk the collection
    /// through GetEnumerator.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("4247BE9F-A23D-4F28-BAF4-3CBB42BDB8CC")]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGAlgorithmicOrderDefinitionsClass : ICQGAlgorithmicOrderDefinitions, CQGAlgorithmicOrderDefinitions, global::System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The EnumeratorToEnumVariantMarshaler wraps the
        /// IEnumVARIANT returned by COM as a managed IEnumerator, and each item arrives as the COM
        /// side supplies it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Returns an interface pointer wrapped as CQGAlgorithmicOrderDefinition. That type matches
        /// the parameter of Add, so the object can be passed straight to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGAlgorithmicOrderDefinition CreateDefinition();

        /// <summary>
        /// The argument is marshaled as a COM interface pointer, so it must be an object that
        /// implements CQGAlgorithmicOrderDefinition on the COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        public virtual extern void Add([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] CQGAlgorithmicOrderDefinition definition_);
    }
    
    /// <summary>
    /// Exposes only enumeration, so items are reached by foreach and not by any indexed member.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("6036AFA0-EC13-47BD-9948-A287B55737E6")]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGAlgorithmicOrderPropertiesClass : ICQGAlgorithmicOrderProperties, CQGAlgorithmicOrderProperties, global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Uses the same DISPID_NEWENUM and custom marshaler as the order-definitions collection,
        /// so foreach behaves the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Like the properties collection, enumeration is its only member in this class.
    /// </summary>
    [global::System.Runtime.InteropServices.GuidAttribute("6EAA2509-CB4F-480B-8FD9-DBFB5CE9F6F1")]
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGBarsTimestampsClass : ICQGBarsTimestamps, CQGBarsTimestamps, global::System.Collections.IEnumerable
    {
        /// <summary>
        /// Items are produced by the COM IEnumVARIANT, adapted to IEnumerator by the custom
        /// marshaler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
    }

}
