/*
 * Declares COM interfaces imported from a type library, so .NET code can call native objects
 * through the runtime's COM interop. None of the methods has a body; each call is forwarded to the
 * native object, and the MarshalAs attributes decide how strings, variants, dates and interface
 * pointers cross that boundary. Most interfaces are collections that enumerate through the
 * standard DISPID_NEWENUM member, so `foreach` works on them. Getter methods marked SpecialName
 * act as properties or indexed properties, and some return other collections from this file, so
 * callers walk down from a collection to its items.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace QUAREVIA
{
	/// <summary>
	/// ComImport with Guid makes the runtime use this GUID as the interface identifier when it
	/// queries the native object, so it must match the type library exactly.
	/// </summary>
	[Guid("65336902-F728-428E-B63A-F8221A17A3D2")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGExchanges : System.Collections.IEnumerable
	{
		/// <summary>
		/// DispId -4 is the COM DISPID_NEWENUM slot. The `new` modifier hides
		/// IEnumerable.GetEnumerator so `foreach` uses this member, and
		/// EnumeratorToEnumVariantMarshaler wraps the native IEnumVARIANT as a .NET IEnumerator.
		/// </summary>
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("171B015C-A9FA-4A35-8964-E32806C23020")]
	[ComImport]
	public interface ICQGExecutionPatternParameters : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// name_ and value_ cross as BSTRs, and the new parameter comes back as a COM interface
		/// pointer. The C# compiler writes the value_ default into each call site, so changing it
		/// only affects callers that are recompiled.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGExecutionPatternParameter Add([In][MarshalAs(UnmanagedType.BStr)] string name_, [In] eExecutionPatternParameterType type_, [MarshalAs(UnmanagedType.BStr)][In] string value_ = "");

		/// <summary>
		/// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, so the caller may
		/// pass any boxed value that converts to one, such as an int or a string. Which kinds the
		/// native side accepts is decided there.
		/// </summary>
		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		void Remove([In][MarshalAs(UnmanagedType.Struct)] object index_);
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("E2245D3C-06EB-4AEE-BC87-8FADA4D4B8FE")]
	[ComImport]
	public interface ICQGExpression : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// get_Tag and set_Tag share DispId 7, so together they form a single read/write indexed
		/// property keyed by tag_name. The value crosses as a VARIANT and is returned as a boxed
		/// object.
		/// </summary>
		[SpecialName]
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Struct)]
		object get_Tag([MarshalAs(UnmanagedType.BStr)][In] string tag_name);

		[SpecialName]
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		void set_Tag([MarshalAs(UnmanagedType.BStr)][In] string tag_name, [MarshalAs(UnmanagedType.Struct)][In] object pVal);

		/// <summary>
		/// date_ is marshaled as an OLE Automation DATE, so precision finer than that format holds
		/// is lost on the way in.
		/// </summary>
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		int IndexForDate([In] DateTime date_);
	}
	[Guid("2B231D03-CB1E-4631-8D0E-C54F3C68AA0C")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGExpressionOutputHeaders : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("552CE101-6267-4CCB-95A7-FDF596DC1DEA")]
	[ComImport]
	public interface ICQGExpressionOutputs : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[Guid("B9D1D6CE-2901-461A-9061-C3154D7C26A2")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGExpressionRequest
	{
		/// <summary>
		/// Only a getter is declared for this DispId, so the alias can be read through this
		/// interface but not set.
		/// </summary>
		[SpecialName]
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.BStr)]
		string get_SubExpressionAlias([In] int index_);

		/// <summary>
		/// When alias_ is omitted, the compiler inserts the declared default at the call site, and
		/// it is passed as a BSTR like any other string.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		void AddSubExpression([MarshalAs(UnmanagedType.BStr)][In] string sub_expression, [MarshalAs(UnmanagedType.BStr)][In] string alias_ = "");
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("FA20DFAA-C6CD-4D9D-AB3C-43E6B35CF7A6")]
	[ComImport]
	public interface ICQGExpressions : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// The item is looked up by a string id rather than by position, and the result is returned
		/// as a COM interface pointer.
		/// </summary>
		[SpecialName]
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGExpression get_ItemById([MarshalAs(UnmanagedType.BStr)][In] string id_);
	}
	[Guid("9CBC745E-6D81-4117-96FE-0E2CD4D29736")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGFill
	{
		/// <summary>
		/// Every getter except get_GWTradesCount has leg_ defaulting to 0, so calling without an
		/// argument reads the first leg. Pass the leg explicitly to read another one.
		/// </summary>
		[SpecialName]
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		double get_Price([In] int leg_ = 0);

		[SpecialName]
		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.BStr)]
		string get_Currency([In] int leg_ = 0);

		[SpecialName]
		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		int get_Quantity([In] int leg_ = 0);

		[SpecialName]
		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		eOrderSide get_Side([In] int leg_ = 0);

		/// <summary>
		/// The native DATE is converted to a DateTime on return, and ExchangeTradeDate below is
		/// converted the same way.
		/// </summary>
		[SpecialName]
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		DateTime get_StatementDate([In] int leg_ = 0);

		[SpecialName]
		[DispId(12)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		DateTime get_ExchangeTradeDate([In] int leg_ = 0);

		/// <summary>
		/// By default, bool on a COM interface method is marshaled as VARIANT_BOOL.
		/// </summary>
		[SpecialName]
		[DispId(13)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		bool get_Aggressive([In] int leg_ = 0);

		[SpecialName]
		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.BStr)]
		string get_GWTradeId([In] int leg_ = 0);

		[SpecialName]
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.BStr)]
		string get_DisplayPrice([In] int leg_ = 0);

		/// <summary>
		/// Returns the ICQGGWTrades collection for the given leg, whose items are reached through
		/// get_ItemByIndex or enumeration.
		/// </summary>
		[SpecialName]
		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGGWTrades get_GWTrades([In] int leg_ = 0);

		/// <summary>
		/// Unlike the other getters on this interface, leg_ has no default here, so every call must
		/// name the leg.
		/// </summary>
		[SpecialName]
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		int get_GWTradesCount([In] int leg_);
	}
	[Guid("8D5AB4B6-B950-4F64-991C-2D2904BCAD0A")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGFills : System.Collections.IEnumerable
	{
		/// <summary>
		/// Enumeration and positional access through get_ItemByIndex are two routes to the same
		/// fills.
		/// </summary>
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		[SpecialName]
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGFill get_ItemByIndex([In] int index_);
	}
	[Guid("E6C9418A-80FD-482F-A8E6-C660A335B599")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGGWTrades : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		[SpecialName]
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGGWTrade get_ItemByIndex([In] int index_);
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("0ABB2165-CBFC-4954-9B05-9922DDEA5BD4")]
	[ComImport]
	public interface ICQGHolidays : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[Guid("1DFCC4C4-86C4-4A9C-9C3A-2ABA7653A0F9")]
	[ComImport]
	public interface ICQGInstrument
	{
		/// <summary>
		/// ToDisplayPrice and FromDisplayPrice convert in opposite directions between a numeric
		/// price and its display string. Both conversions are carried out by the native object.
		/// </summary>
		[DispId(52)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.BStr)]
		string ToDisplayPrice([In] double correct_price);

		[DispId(53)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		double FromDisplayPrice([MarshalAs(UnmanagedType.BStr)][In] string display_price);

		/// <summary>
		/// The snapping rule is applied on the native side, and the result comes back as a double.
		/// </summary>
		[DispId(54)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		double GetNearestTradeablePrice([In] double price_);

		/// <summary>
		/// Tick size and tick value are queried per price, so callers must pass the price they mean
		/// rather than cache one value for all prices.
		/// </summary>
		[DispId(62)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		double GetTickSizeFor([In] double Price);

		[DispId(63)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		double GetTickValueFor([In] double Price);
	}
	[Guid("FA7441BD-4EE8-4BB2-89D8-C86A2F098B48")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGInstrumentProperties : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[Guid("B56AD9A8-680A-4D30-9A34-80534CC0EF3B")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGInstruments : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[Guid("4A58D6C2-FBD6-441C-8108-B21EF3E99EF7")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGInstrumentsGroups : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[Guid("783D500D-7201-4D05-8831-35AA7C013632")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGIntegerCollection : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();
	}
	[Guid("D1C6EB96-0D1B-454F-8F4E-E6C7EA4ECFFA")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGLogger
	{
		/// <summary>
		/// When severity_ is omitted, lsInfo is compiled into the call site, and content_ crosses
		/// as a BSTR.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		void Log([MarshalAs(UnmanagedType.BStr)][In] string content_, [In] eLogSeverity severity_ = eLogSeverity.lsInfo);
	}
	[Guid("0D916E96-72C7-41D1-852A-1396B6031AFF")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGManualFills : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// ItemByIndex uses DispId 2 here but DispId 1 on ICQGFills and ICQGGWTrades. Dispatch IDs
		/// must match the type library, so they cannot be made uniform.
		/// </summary>
		[SpecialName]
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGManualFill get_ItemByIndex([In] int index_);
	}
	[Guid("416B7334-2625-49BD-8825-52945119A384")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
	[ComImport]
	public interface ICQGManualFillsCollection : System.Collections.IEnumerable
	{
		[DispId(-4)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
		new IEnumerator GetEnumerator();

		/// <summary>
		/// Each item of this collection is itself a manual-fills collection, so reaching a single
		/// fill takes two calls to get_ItemByIndex, first here and then on the returned
		/// CQGManualFills.
		/// </summary>
		[SpecialName]
		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall)]

		[return: MarshalAs(UnmanagedType.Interface)]
		CQGManualFills get_ItemByIndex([In] int index_);
	}
}
