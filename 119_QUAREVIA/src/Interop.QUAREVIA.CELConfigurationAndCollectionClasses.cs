#pragma warning disable 1591

namespace QUAREVIA
{

    // Структуры

    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=8)]
    public partial struct CQGCELConfiguration
    {
        /// <summary>
        /// Sequential layout with Pack=8 means field order and field types fix every offset.
        /// Moving, adding or retyping a field shifts all later fields and corrupts the data the
        /// native side reads. The time zone code comes first, at offset zero.
        /// </summary>
        public eTimeZone TimeZoneCode;

        /// <summary>
        /// A plain 32-bit int, passed by value with no conversion.
        /// </summary>
        public int MaxLogFileCount;

        /// <summary>
        /// A System.DateTime field. Inside a marshaled struct the interop layer converts it to and
        /// from the automation date form. Under Pack=8 its alignment can add padding before it.
        /// </summary>
        public System.DateTime MaxLogFileDuration;

        /// <summary>
        /// A 32-bit int. It sits directly after the DateTime, so it starts on an 8-byte boundary.
        /// </summary>
        public int MaxLogFileSize;

        /// <summary>
        /// An enum field. Its width is that of the enum's underlying type, so changing that type
        /// also moves every field after it.
        /// </summary>
        public eLogSeverity LogSeverity;

        /// <summary>
        /// Another enum-typed slot. Its meaning comes entirely from the eReadyStatusCheck values
        /// defined elsewhere.
        /// </summary>
        public eReadyStatusCheck ReadyStatusCheck;

        /// <summary>
        /// The subscription level used by default. It is held by value in the struct, so each copy
        /// of the struct carries its own setting.
        /// </summary>
        public eDataSubscriptionLevel DefaultInstrumentSubscriptionLevel;

        /// <summary>
        /// Declared as a 16-bit short rather than bool. By default a bool inside a marshaled struct
        /// becomes a 4-byte value, which would grow the struct and shift the two fields that
        /// follow.
        /// </summary>
        public short MetaDataEnabled;

        /// <summary>
        /// An int after a short. If the short begins on a 4-byte boundary, this int starts two
        /// bytes later because of alignment padding.
        /// </summary>
        public int DOMUpdatesPeriod;

        /// <summary>
        /// The last field. The struct's total size is rounded up to its largest field alignment, at
        /// most the Pack value of 8.
        /// </summary>
        public eDOMUpdatesMode DOMUpdatesMode;
    }

    // Классы для интерфейсов

    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("34B78524-2C42-470F-89A0-B99F00A8C105")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIAChangedTradeEntriesClass : ICQGChangedTradeEntries, QUAREVIAChangedTradeEntries, System.Collections.IEnumerable
    {

        /// <summary>
        /// Dispatch id -4 is the standard COM id for a new enumerator. The custom marshaler wraps
        /// the returned COM enumerator as an IEnumerator, so a foreach over this class goes through
        /// this method and the IEnumerable interface in the class list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// ComImport with this GUID makes "new" create the COM object rather than a managed one.
    /// ClassInterfaceType.None means the runtime generates no class interface, so callers must go
    /// through the listed interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("3B8251F2-84E0-47E0-91B0-A97499289EEA")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIAChangedTradeExitsClass : ICQGChangedTradeExits, QUAREVIAChangedTradeExits, System.Collections.IEnumerable
    {

        /// <summary>
        /// The same enumerator pattern. Each item the marshaler yields arrives as an object and has
        /// to be cast to the element's interface by the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// The GUID identifies the COM class to create. Changing it points "new" at a different class,
    /// or at one that is not registered, and creation fails at run time.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("BA083B61-DC53-4865-9897-107A029679EE")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIACommodityInstrumentsClass : ICQGCommodityInstruments, QUAREVIACommodityInstruments, System.Collections.IEnumerable
    {

        /// <summary>
        /// The dispatch id must stay -4. A different id would not be the standard enumerator
        /// member, and the marshaled enumeration would no longer match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Unlike the plain collections, this class also has an indexed Tag property and a
    /// date-to-index lookup alongside enumeration.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("286A416A-C19C-493D-9BB3-54E8447325D8")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIAConditionClass : ICQGCondition, QUAREVIACondition, System.Collections.IEnumerable
    {

        /// <summary>
        /// Enumerates the condition's contents through the same custom marshaler as the other
        /// collection classes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// SpecialName together with the get_ prefix makes this the getter of an indexed Tag
        /// property. The tag name goes over as a BSTR, and the value comes back as a VARIANT, so
        /// any automation-compatible type may be returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object get_Tag([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tag_name);

        /// <summary>
        /// Setter paired with get_Tag. Both share dispatch id 6, which COM uses to route property
        /// get and put to the same member, so the two ids must stay equal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        public virtual extern void set_Tag([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tag_name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object pVal);

        /// <summary>
        /// Takes a DateTime and returns an int index, with the conversion done by the marshaler.
        /// The result is whatever the COM object computes, with no managed range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        public virtual extern int IndexForDate([System.Runtime.InteropServices.InAttribute()] System.DateTime date_);
    }

    /// <summary>
    /// Besides enumeration, this class offers lookup of a single element by string id.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("23A1310C-62D8-4216-A4A6-CB4D2399D27A")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIAConstantVolumeBarsCollectionClass : ICQGConstantVolumeBarsCollection, QUAREVIAConstantVolumeBarsCollection, System.Collections.IEnumerable
    {

        /// <summary>
        /// Lets callers enumerate the bar collection the same way as the other classes, through the
        /// -4 enumerator member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Indexed ItemById getter at dispatch id 1. The id is sent as a BSTR, and the result is
        /// marshaled as a COM interface pointer, so the caller receives the element's interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern QUAREVIAConstantVolumeBars get_ItemById([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string id_);
    }

    /// <summary>
    /// A collection class with enumeration only. No indexed lookup is declared here.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("DA9FA862-D78D-4DDA-9807-55B2622B1149")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIACurrencyRatesClass : ICQGCurrencyRates, QUAREVIACurrencyRates, System.Collections.IEnumerable
    {

        /// <summary>
        /// Enumerates the rates, with each element handed back as an object by the wrapping
        /// enumerator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// A collection of studies. It can be enumerated or queried by id, and each result is typed as
    /// a single study.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0ADEBF98-D20B-4595-BFDA-4BF83E675445")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIACustomStudiesClass : ICQGCustomStudies, QUAREVIACustomStudies, System.Collections.IEnumerable
    {

        /// <summary>
        /// The enumeration entry point for the studies collection.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Returns one study by its string id through dispatch id 1. The return is marshaled as an
        /// interface, so the object is not copied into managed memory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern QUAREVIACustomStudy get_ItemById([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string id_);
    }

    /// <summary>
    /// A single study that itself enumerates, and also carries tags and a date lookup like the
    /// condition class.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("DBCF3491-7147-40DE-80E3-2E86C8DFF280")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIACustomStudyClass : ICQGCustomStudy, QUAREVIACustomStudy, System.Collections.IEnumerable
    {

        /// <summary>
        /// The same marshaled enumerator as the other classes, applied to one study's contents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Tag getter here uses dispatch id 7, not 6 as in the condition class. Dispatch ids belong
        /// to each interface, so each must match its own type library.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        public virtual extern object get_Tag([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tag_name);

        /// <summary>
        /// Tag setter sharing id 7 with its getter. The value is passed in as a VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        public virtual extern void set_Tag([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string tag_name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object pVal);

        /// <summary>
        /// The date lookup sits at dispatch id 11 here, against 10 on the condition class, for the
        /// same per-interface reason.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        public virtual extern int IndexForDate([System.Runtime.InteropServices.InAttribute()] System.DateTime date_);
    }

    /// <summary>
    /// A collection of depth-of-market quotes that can be enumerated or looked up by price.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("73653B35-3DE6-4924-9627-E7250C414CF2")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class CQGDOMQuotesClass : ICQGDOMQuotes, CQGDOMQuotes, System.Collections.IEnumerable
    {

        /// <summary>
        /// Enumerates the quotes through the standard -4 enumerator member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Finds a quote by a double price. The optional round_to_better flag defaults to true when
        /// the caller leaves it out, and the COM object decides how that flag affects the lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern QUAREVIAQuote get_ItemByPrice([System.Runtime.InteropServices.InAttribute()] double price_, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] bool round_to_better);
    }

    /// <summary>
    /// A collection of data sources that can be enumerated or looked up by abbreviation.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("7A52CB1D-B85F-4099-AFAD-613A5FE51222")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class QUAREVIADataSourcesClass : ICQGDataSources, QUAREVIADataSources, System.Collections.IEnumerable
    {

        /// <summary>
        /// Enumerates the data sources, with each item delivered as an object by the marshaler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalCookie = "", MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, Cust" +
            "omMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Indexed getter at dispatch id 1 that takes the abbreviation as a BSTR and returns the
        /// matching data source's interface pointer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern QUAREVIADataSource get_ItemByAbbreviation([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string data_source_abbreviation);
    }
}
