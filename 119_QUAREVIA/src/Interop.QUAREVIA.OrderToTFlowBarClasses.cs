/*
 * Declares managed wrapper classes for COM objects covering orders and their queries, order and
 * parameter collections, positions, sessions, strategy and formula definitions, bar collections
 * and a single flow bar. Each class is bound to a COM coclass by its Guid attribute, and each
 * member is an extern method that the runtime forwards to that COM object. The member bodies
 * therefore live entirely in the COM server, and no state is held on the managed side. Collections
 * expose a standard enumerator so that foreach works, plus indexed getters for lookup by name, id,
 * index or guid. Several order members pass COM objects back in, such as the modify object and the
 * filtered order sets.
 */
namespace QUAREVIA
{
    /// <summary>
    /// ComImport plus the Guid makes this class a runtime-callable wrapper: constructing it with
    /// new asks COM to create the coclass with that class id, and casts to the interfaces in the
    /// base list are answered by QueryInterface on the underlying object. ClassInterfaceType.None
    /// means no extra class interface is produced, so callers reach members only through those
    /// interfaces.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("4C81E045-6D77-47E5-9E84-C439BD81E8CD")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGOrderClass : QUAREVIA.ICQGOrder, QUAREVIA.CQGOrder
    {
        /// <summary>
        /// InternalCall on an extern member of a ComImport class tells the runtime to route the
        /// call to the COM object rather than look for a managed body. DispId 29 is the id used
        /// when the call is made late bound through IDispatch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(29)]
        public virtual extern void Place();
        
        /// <summary>
        /// Returns an interface pointer that the runtime wraps in a managed object of type
        /// CQGOrderModify. This is the same type Modify accepts, so the object obtained here can be
        /// handed straight back to Modify.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(30)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrderModify PrepareModify();
        
        /// <summary>
        /// The argument is marshaled in only, as a COM interface pointer, so changes made inside
        /// the COM call are not copied back to the managed reference. Passing null sends a null
        /// interface pointer, and what the COM object then does is decided on its side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(31)]
        public virtual extern void Modify([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)] CQGOrderModify cqg_order_modify);
        
        /// <summary>
        /// Has no arguments and no return value, so any failure can only come back as a failing
        /// HRESULT, which the runtime turns into a managed exception. The Cancel on
        /// CQGOrdersQueryClass is a separate member on another interface with its own dispatch id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(32)]
        public virtual extern void Cancel();
        
        /// <summary>
        /// Dispatched to the COM object under id 33. Like the other void members here it reports
        /// nothing back, so callers learn the outcome only from later state or from an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(33)]
        public virtual extern void Activate();
        
        /// <summary>
        /// The id 40 breaks the 29 to 33 run used by the other members of this class. Dispatch ids
        /// only need to be unique within one interface, so gaps are allowed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(40)]
        public virtual extern void SendCareOrderAck();
    }
    
    /// <summary>
    /// Exposes only an enumerator. Items come back as object, so callers must cast each one to the
    /// property type they expect.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("7652B95D-567E-4BB8-A0E3-7B2B217ECB2B")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGOrderPropertiesClass : QUAREVIA.ICQGOrderProperties, QUAREVIA.CQGOrderProperties, System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch id -4 is the standard COM id for the new-enumerator member. The custom
        /// marshaler wraps the IEnumVARIANT the COM object returns in a managed IEnumerator, which
        /// is what lets foreach walk the collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Besides enumeration, this wrapper offers filters that each return another CQGOrders, a guid
    /// lookup, and a call that takes no arguments.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("8A15558E-DC1C-429D-BC9C-8E0E45516A8C")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGOrdersClass : QUAREVIA.ICQGOrders, QUAREVIA.CQGOrders, System.Collections.IEnumerable
    {
        /// <summary>
        /// Uses the same enumerator mapping as the other collections: id -4 plus the enumerator
        /// marshaler. Each element is boxed as object, and the element type is not enforced here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The name is sent as a BSTR. Because every Select member returns CQGOrders, filters can
        /// be chained: for example, SelectByInstrumentName then SelectBySide on that result narrows
        /// by both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectByInstrumentName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string instrument_name);
        
        /// <summary>
        /// tag_value is optional. When it is left out, the value from DefaultParameterValue is
        /// sent, and it is marshaled as a VARIANT because of UnmanagedType.Struct. A supplied int
        /// such as 7 travels as a VT_I4 VARIANT holding 7, and a string travels as a VT_BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectByTag([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string tag_name, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.DefaultParameterValueAttribute("")] [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object tag_value);
        
        /// <summary>
        /// The enum is passed in by value as its integer value, so an undefined numeric value cast
        /// to eOrderType is sent through unchanged. Checking it is left to the COM side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectByOrderType([global::System.Runtime.InteropServices.InAttribute()] QUAREVIA.eOrderType order_type);
        
        /// <summary>
        /// Takes an eOrderStatus and returns a filtered CQGOrders that can be filtered again. As
        /// with the other Select members, an empty match is expressed by what the COM object
        /// returns, not by anything in this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectByOrderStatus([global::System.Runtime.InteropServices.InAttribute()] QUAREVIA.eOrderStatus order_status);
        
        /// <summary>
        /// Passes the eOrderSide as its integer value. The result is a new CQGOrders wrapper, and
        /// the collection it was called on is not reassigned here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectBySide([global::System.Runtime.InteropServices.InAttribute()] QUAREVIA.eOrderSide order_side);
        
        /// <summary>
        /// Takes no arguments and returns nothing. Whatever it changes lives in the COM object, and
        /// callers see it only through later reads.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(8)]
        public virtual extern void AddToLiveOrders();
        
        /// <summary>
        /// SpecialName together with the get_ prefix marks this as the getter of an indexed
        /// property. The guid is passed as a BSTR string, not as System.Guid, so its text format
        /// must be one the COM object accepts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrder get_ItemByGuid([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string order_guid);
        
        /// <summary>
        /// property_value is marshaled as a VARIANT, so its runtime type travels with it. For
        /// example, a double 1.5 becomes VT_R8, while an int 1 becomes VT_I4. The COM object
        /// receives the value paired with property_type and must reconcile the two.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGOrders SelectByProperty([global::System.Runtime.InteropServices.InAttribute()] QUAREVIA.eOrderProperty property_type, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object property_value);
    }
    
    /// <summary>
    /// Wraps a query object whose only member declared here is Cancel. Everything else on it is
    /// reached through the interfaces in the base list.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("6BC352F1-3FD5-4E17-A5B6-5E60113BA52B")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGOrdersQueryClass : QUAREVIA.ICQGOrdersQuery, QUAREVIA.CQGOrdersQuery
    {
        /// <summary>
        /// Dispatch id 9 here is unrelated to the Cancel on CQGOrderClass, which uses 32. The two
        /// belong to different interfaces, and dispatch ids are scoped per interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(9)]
        public virtual extern void Cancel();
    }
    
    /// <summary>
    /// A name-keyed collection: it can be enumerated, and a single definition can be fetched by its
    /// name string.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("D27D0C6C-6616-414B-BB13-394116AD6369")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGParameterDefinitionsClass : QUAREVIA.ICQGParameterDefinitions, QUAREVIA.CQGParameterDefinitions, System.Collections.IEnumerable
    {
        /// <summary>
        /// The enumerator marshaler turns the COM IEnumVARIANT into an IEnumerator, so items arrive
        /// as object and must be cast to the definition type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// An indexed property getter keyed by a BSTR name. A name with no match is handled by the
        /// COM object, either through what it returns or through a failing HRESULT that surfaces as
        /// an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGParameterDefinition get_ItemByName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string parameter_name);
    }
    
    /// <summary>
    /// A collection of point-and-figure bar sets that can be enumerated or fetched by an id string.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("FEB08C43-A84A-4378-840C-6F8E1B83BE82")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGPointAndFigureBarsCollectionClass : QUAREVIA.ICQGPointAndFigureBarsCollection, QUAREVIA.CQGPointAndFigureBarsCollection, System.Collections.IEnumerable
    {
        /// <summary>
        /// As with the other collections, id -4 and the enumerator marshaler are what allow foreach
        /// to work on this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The lookup key is a string id sent as a BSTR, so its dispatch id 1 here is the keyed
        /// item getter. The matching getter on CQGSubMinuteBarsCollectionClass uses id 2, because
        /// ids are chosen per interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGPointAndFigureBars get_ItemById([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string id_);
    }
    
    /// <summary>
    /// A positions collection that can be read by enumeration or by an integer index.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("00713C33-68D2-4260-B609-40BC197DF1B7")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGPositionsClass : QUAREVIA.ICQGPositions, QUAREVIA.CQGPositions, System.Collections.IEnumerable
    {
        /// <summary>
        /// Enumerated items are boxed as object. Callers that expect CQGPosition must cast each
        /// one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The index is a 32-bit int passed by value. Whether it counts from 0 or 1, and how an
        /// out-of-range value is reported, are decided by the COM object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGPosition get_ItemByIndex([global::System.Runtime.InteropServices.InAttribute()] int index_);
    }
    
    /// <summary>
    /// A formula definitions collection, read by enumeration or looked up by formula name.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("6D732C1F-B849-4782-82BD-A799ED01B8C0")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGQFormulaDefinitionsClass : QUAREVIA.ICQGQFormulaDefinitions, QUAREVIA.CQGQFormulaDefinitions, System.Collections.IEnumerable
    {
        /// <summary>
        /// Maps the standard new-enumerator member to a managed IEnumerator, so foreach works on
        /// this wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// A named-item getter that takes the formula name as a BSTR and returns the definition
        /// wrapped as an interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGQFormulaDefinition get_ItemByName([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string qformula_name);
    }
    
    /// <summary>
    /// Wraps a single session object. The only member declared here is a time-membership test.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("F0A46526-A177-43C4-BF65-449D0172EC80")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGSessionClass : QUAREVIA.ICQGSession, QUAREVIA.CQGSession
    {
        /// <summary>
        /// DateTime is marshaled as a COM DATE value by default. use_session_valid_times is a C#
        /// optional parameter, so a call that omits it sends false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern bool IsTimeInSession([global::System.Runtime.InteropServices.InAttribute()] System.DateTime date_time, [global::System.Runtime.InteropServices.InAttribute()] bool use_session_valid_times = false);
    }
    
    /// <summary>
    /// A sessions collection that can be enumerated and that also offers its own time test.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("1EB2AC76-75BD-41A5-AA58-C335859A112E")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGSessionsClass : QUAREVIA.ICQGSessions, QUAREVIA.CQGSessions, System.Collections.IEnumerable
    {
        /// <summary>
        /// The enumerator returned here yields each session as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// Same signature as the session-level IsTimeInSession but under dispatch id 4, not 10.
        /// Late-bound callers must use the id belonging to the interface they hold.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        public virtual extern bool IsTimeInSession([global::System.Runtime.InteropServices.InAttribute()] System.DateTime date_time, [global::System.Runtime.InteropServices.InAttribute()] bool use_session_valid_times = false);
    }
    
    /// <summary>
    /// Exposes only enumeration. The items are presumably sets of sessions, but their type is not
    /// fixed here and they arrive as object.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("8BEC8492-2392-41A3-8C57-CD9A6A466149")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGSessionsCollectionClass : QUAREVIA.ICQGSessionsCollection, QUAREVIA.CQGSessionsCollection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch id -4 with the enumerator marshaler gives foreach support to this collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
    }
    
    /// <summary>
    /// Strategy definitions, reachable by enumeration or by integer index.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("FC09259A-1209-4357-93CB-F1EC12B2167E")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGStrategyDefinitionsClass : QUAREVIA.ICQGStrategyDefinitions, QUAREVIA.CQGStrategyDefinitions, System.Collections.IEnumerable
    {
        /// <summary>
        /// Items come back as object through the marshaled enumerator, so callers cast them to the
        /// strategy definition type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// An index-keyed getter with a 32-bit int passed by value. Range checking is left to the
        /// COM object, and a failing HRESULT becomes a managed exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGStrategyDefinition get_ItemByIndex([global::System.Runtime.InteropServices.InAttribute()] int index_);
    }
    
    /// <summary>
    /// Sub-minute bar sets, reachable by enumeration or by a string id.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("B47CD984-E1F0-4748-B33F-DAB4AD2B6534")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGSubMinuteBarsCollectionClass : QUAREVIA.ICQGSubMinuteBarsCollection, QUAREVIA.CQGSubMinuteBarsCollection, System.Collections.IEnumerable
    {
        /// <summary>
        /// The standard new-enumerator member, marshaled to a managed IEnumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern global::System.Collections.IEnumerator GetEnumerator();
        
        /// <summary>
        /// The id is a BSTR string key. Dispatch id 2 here differs from the id 1 that the
        /// point-and-figure collection uses for its keyed getter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern CQGSubMinuteBars get_ItemById([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string id_);
    }
    
    /// <summary>
    /// Wraps a single flow bar. Its one declared member is an indexed volume getter.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("5A32B366-B9A1-45F3-AFD1-8BB4D7A522FA")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGTFlowBarClass : QUAREVIA.ICQGTFlowBar, QUAREVIA.CQGTFlowBar
    {
        /// <summary>
        /// The getter of an indexed property: the int index is passed by value and the result comes
        /// back as a 32-bit int. An index outside the range the COM object accepts is reported from
        /// its side, not checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.CompilerServices.SpecialName]
        [global::System.Runtime.InteropServices.DispIdAttribute(16)]
        public virtual extern int get_DomAskVolume([global::System.Runtime.InteropServices.InAttribute()] int index_);
    }
}
