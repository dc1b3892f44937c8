using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Runtime.CompilerServices;
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyTitle("CQG Integrated Client 4.0 Type Library")]
[assembly: AssemblyDescription("CQG Integrated Client 4.0 Type Library")]
[assembly: ComVisible(true)]
[assembly: AssemblyCompany("CQG, Inc.")]
[assembly: AssemblyProduct("CQG Integrated Client")]
[assembly: AssemblyCopyright("Copyright CQG Inc")]
[assembly: TypeLibVersion(4, 0)]

namespace QUAREVIA 
{
	/// <summary>	  
	/// Defines order fill status change
	/// </summary>	
	public enum eFillStatus : int
	{
		/// <summary>
		/// Normal fill.
		/// </summary>
		fsNormal					= 0,
		/// <summary>
		/// Fill has been cancelled on exchange.
		/// </summary>
		fsCanceled					= 1,
		/// <summary>
		/// Fill has been modified on exchange.
		/// </summary>
		fsModified					= 2,
		/// <summary>
		/// Fill has been busted on exchange.
		/// </summary>
		fsBusted					= 3,
	}
	/// <summary>	  
	/// Defines status of connection with server. Status value <see cref="csConnectionUp"/> means active connection with server, all other value mean that there is some problem: delay or network failure or authentication error
	/// </summary>
	public enum eConnectionStatus : int
	{
		/// <summary>
		/// Connection is OK
		/// </summary>
		csConnectionUp				= 0,
		/// <summary>
		/// Connection has troubles and there is some delay
		/// </summary>
		csConnectionDelayed			= 1,
		/// <summary>
		/// There is no connection 
		/// </summary>
		csConnectionDown			= 2,
		/// <summary>
		/// There is trouble with connection
		/// </summary>
		csConnectionTrouble			= 3,
		/// <summary>
		/// There were problem during authentication
		/// </summary>
		csConnectionNotLoggedOn		= 4,
	}
	/// <summary>	  
	/// Defines subscription level for data requests. Subscription minimal set of data which is populated in object when data arrives. Number of data requests should be proportional to subscriptions level.
	/// </summary>
	public enum eDataSubscriptionLevel : int
	{
		/// <summary>
		/// No any data received
		/// </summary>
		dsNone						= 0,
		/// <summary>
		/// Quotes and Server generated timestamps available
		/// </summary>
		dsQuotes					= 1,
		/// <summary>
		/// Quotes, Best Bid Asks, and Server generated timestamps available
		/// </summary>
		dsQuotesAndBBA				= 2,
		/// <summary>
		/// Quotes, DOM and Server generated timestamps available
		/// </summary>
		dsQuotesAndDOM				= 3,
		/// <summary>
		/// Quotes for all instruments in the group available
		/// </summary>
		dsGroup						= 4,
		/// <summary>
		/// No data received and no subscriptions is made for corresponding object.
		/// </summary>
		dsDisable					= 5,
	}
	/// <summary>
	/// Status of market data.
	/// </summary>
	public enum eDataSourceStatus : int
	{
		/// <summary>
		/// No available data
		/// </summary>
		dssDisabled					= 0,
		/// <summary>
		/// Data is coming in realtime (up to exchange's real delay)
		/// </summary>
		dssAvailable				= 1,
		/// <summary>
		/// Data has mild delay for exchange-exchange reasons
		/// </summary>
		dssDelay					= 2,
		/// <summary>
		/// Data has extensive & unexplained exchange delays. the data is unreliable.
		/// </summary>
		dssExtraDelay				= 3,
		/// <summary>
		/// Server is sending a snapshot
		/// </summary>
		dssSnapshot					= 4,
	}
	/// <summary>
	/// The members are distinct powers of two (1, 2, 4), so they can be OR-ed together. For
	/// example, 1 | 2 = 3 combines the first two. No member has the value 0.
	/// </summary>
	public enum eDOMandBBAType : int
	{
		/// <summary>
		/// Ignore positions identified by logical connectivity as attainable by implied spreading but having dynamic relative prices
		/// </summary>
		dbtImplied					= 1,
		/// <summary>
		/// Ignore positions which are actual tradable orders
		/// </summary>
		dbtOutright					= 2,
		/// <summary>
		/// Ignore positions which have dynamic relative prices
		/// </summary>
		dbtCombined					= 4,
	}
	/// <summary>
	/// This is a two-state choice between counting ticks (0) and actual volume (1).
	/// </summary>
	public enum eCvbVolumeType : int
	{
		/// <summary>
		/// Tick
		/// </summary>
		cvbvtTicks					= 0,
		/// <summary>
		/// Actual
		/// </summary>
		cvbvtActual					= 1,
	}
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TicksAddedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTicks cqg_ticks, [In] int added_ticks_count);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TimedBarsAddedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_SubMinuteBarsUpdatedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGSubMinuteBars cqg_subminute_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TFlowBarsAddedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_YieldsAddedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TimedBarsUpdatedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TimedBarsRemovedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TFlowBarsUpdatedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TFlowBarsRemovedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TimedBarsInsertedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTimedBars cqg_timed_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_TFlowBarsInsertedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGTFlowBars cqg_tflow_bars, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_YieldsInsertedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_YieldsRemovedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);
	/// <summary>
	/// The delegate defines event for data arrivals.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELEvents_YieldsUpdatedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGYields cqg_yields, [In] int index_);
	/// <summary>
	/// These select how much session history is requested: all of it, a bounded time range, or
	/// everything since a given time.
	/// </summary>
	public enum eHistoricalSessionsRequestType : int
	{
		hsrtAll						= 0,
		hsrtTimeRange				= 1,
		hsrtSinceTime				= 2,
	}
	/// <summary>
	/// The levels go from no margin, to a single snapshot, to a snapshot followed by updates.
	/// </summary>
	public enum eAccountMarginDetailing : int
	{
		amdNoMargin					= 0,
		amdMarginSnapshot			= 1,
		amdMarginSnapshotAndUpdate	= 2,
	}
	/// <summary>
	/// Severity rises with the numeric value, in steps of 10000, from lsDebug to lsFatal. A
	/// threshold check such as severity &gt;= lsWarn therefore keeps warnings, errors and fatal
	/// entries.
	/// </summary>
	public enum eLogSeverity : int
	{
		lsFatal						= 50000,
		lsError						= 40000,
		lsWarn						= 30000,
		lsInfo						= 20000,
		lsDebug						= 10000,
	}
	/// <summary>
	/// The values 0 to 2 cover add, modify and delete for a manual fill.
	/// </summary>
	public enum eManualFillUpdateType : int
	{
		mfutAdd						= 0,
		mfutModify					= 1,
		mfutDelete					= 2,
	}
	/// <summary>
	/// 0 selects dynamic updates and 1 selects snapshots.
	/// </summary>
	public enum eDOMUpdatesMode : int
	{
		domUMDynamic				= 0,
		domUMSnapshot				= 1,
	}
	/// <summary>
	/// The levels rise in scope from 0 (none) to 3. Ordered comparisons between levels only stay
	/// meaningful while the numbering stays ascending.
	/// </summary>
	public enum eAccountSubscriptionLevel : int
	{
		aslNone						= 0,
		aslAccountsOnly				= 1,
		aslAccountsAndUpdates		= 2,
		aslAccountUpdatesAndOrders	= 3,
	}
	/// <summary>
	/// The members come in reloaded and changed pairs for accounts, positions and traders. The
	/// "reloaded" codes mean the whole collection was replaced.
	/// </summary>
	public enum eAccountChangeType : int
	{
		actAccountsReloaded			= 0,
		actAccountChanged			= 1,
		actPositionsReloaded		= 2,
		actPositionAdded			= 3,
		actPositionChanged			= 4,
		actTradersReloaded			= 5,
	}
	/// <summary>
	/// Specifies FCM (Future Commission Merchant) group to which an instrument belongs
	/// </summary>
	public enum eFcmClass : int
	{
		/// <summary>
		/// Members are numbered 0 to 2 with no flag semantics. They cannot be combined.
		/// </summary>
		fcDerivative				= 0,
		fcFixedIncome				= 1,
		fcForex						= 2,
	}
	/// <summary>
	/// Each value names the type of value an algorithmic order property carries.
	/// </summary>
	public enum eAlgorithmicOrderPropertyType : int
	{
		aoptInt						= 0,
		aoptUInt					= 1,
		aoptDouble					= 2,
		aoptString					= 3,
		aoptDateTime				= 4,
		aoptBoolean					= 5,
		aoptList					= 6,
	}
	/// <summary>
	/// Apart from itUndefined and the two combined masks, each member is a distinct power of two.
	/// Values can therefore be OR-ed into a filter. itUndefined (0) can never be found by a mask
	/// test.
	/// </summary>
	public enum eInstrumentType : int
	{
		itUndefined					= 0,
		itFuture					= 1,
		itOptionPut					= 2,
		itOptionCall				= 4,
		itStock						= 8,
		itTreasure					= 16,
		itOther						= 32,
		itSyntheticStrategy			= 64,
		/// <summary>
		/// This is the bitwise OR of itOptionPut (2) and itOptionCall (4), giving 6. A mask test
		/// such as (type &amp; itAllOptions) != 0 then matches either option kind.
		/// </summary>
		itAllOptions				= 6,
		/// <summary>
		/// This equals the OR of every single-bit member: 1 + 2 + 4 + 8 + 16 + 32 + 64 = 127.
		/// Adding another single-bit type would require updating this mask, or that type would be
		/// left out of "all".
		/// </summary>
		itAllInstruments			= 127,
	}
	/// <summary>
	/// Identifies the parameter type of an execution pattern defined by a user.
	/// </summary>
	public enum eExecutionPatternParameterType : int
	{
		epptBool					= 0,
		epptInt32					= 1,
		epptDouble					= 2,
		epptString					= 3,
		epptObject					= 4,
		epptCollection				= 5,
		epptCollectionItem			= 6,
	}
	/// <summary>
	/// Each value names which part of the account environment changed.
	/// </summary>
	public enum eGWEnvChangeCode : int
	{
		eccPositionChanged			= 0,
		eccBalanceChanged			= 1,
		eccNewStatement				= 2,
		eccManualStatementChanged	= 3,
	}
	/// <summary>
	/// This is a general added, changed or removed code for collection notifications.
	/// </summary>
	public enum eChangeType : int
	{
		ctAdded						= 0,
		ctChanged					= 1,
		ctRemoved					= 2,
	}
	/// <summary>
	/// Each nonzero value equals the period length in minutes. Daily is 24 × 60 = 1440 and weekly
	/// is 7 × 1440 = 10080. Monthly counts 30 days, quarterly 91 days (131040), semiannual 182 days
	/// (262080) and yearly 365 days (525600). The values are fixed lengths, not calendar-aware.
	/// </summary>
	public enum eHistoricalPeriod : int
	{
		hpUndefined					= 0,
		hpDaily						= 1440,
		hpWeekly					= 10080,
		hpMonthly					= 43200,
		hpQuarterly					= 131040,
		hpSemiannual				= 262080,
		hpYearly					= 525600,
	}
	/// <summary>
	/// Only dswAvailable (1) signals usable data. Every other value describes a reason the data is
	/// not available.
	/// </summary>
	public enum eDataSourceAvailability : int
	{
		dswMissed					= 0,
		dswAvailable				= 1,
		dswExpired					= 2,
		dswInsufficientData			= 3,
		dswNotAuthorized			= 4,
		dswInvalidRequest			= 5,
		dswInstrumentNotFound		= 6,
		dswUnavailable				= 7,
		dswRefused					= 8,
	}
	/// <summary>
	/// These are three mutually exclusive modes for handling gaps, numbered 0 to 2.
	/// </summary>
	public enum eGapFilter : int
	{
		gfAllowGaps					= 0,
		gfNoGap						= 1,
		gfFillGap					= 2,
	}
	/// <summary>
	/// The values pair scope with mode: 0 and 1 are realtime, 2 and 3 are full. Even values are
	/// snapshots and odd values are updates.
	/// </summary>
	public enum eGroupSubscriptionLevel : int
	{
		gslRealtimeSnapshot			= 0,
		gslRealtimeUpdates			= 1,
		gslFullSnapshot				= 2,
		gslFullUpdates				= 3,
	}
	/// <summary>
	/// These numbers act as property identifiers, so each value must stay as it is even if members
	/// are reordered. The sequence runs without gaps from 0 to 40.
	/// </summary>
	public enum eInstrumentProperty : int
	{
		ipFullName					= 0,
		ipDescription				= 1,
		ipInstrumentID				= 2,
		ipCurrency					= 3,
		ipExpirationDate			= 4,
		ipInitialMargin				= 5,
		ipMaintenanceMargin			= 6,
		ipSessionMask				= 7,
		ipCommodity					= 8,
		ipCountry					= 9,
		ipMonthChar					= 10,
		ipMonth						= 11,
		ipStrike					= 12,
		ipInstrumentType			= 13,
		ipYear						= 14,
		ipYearString				= 15,
		ipTickSize					= 16,
		ipTickValue					= 17,	
		ipSessionNumber				= 18,
		ipNetChange					= 19,
		ipDTE						= 20,
		ipIsDownTick				= 21,
		ipIsUpTick					= 22,
		ipIsFastMarket				= 23,
		ipPreferredSessionName		= 24,
		ipTodayCTotalVolume			= 25,
		ipYesterdayCTotalVolume		= 26,
		ipYCOI						= 27,
		ipExchangeID				= 28,
		ipExchangeAbbreviation		= 29,
		ipScale						= 30,
		ipStrikeScale				= 31,
		ipDecimalStrike				= 32,
		ipDelayTime					= 33,
		ipLeadingContractName		= 34,
		ipTickSizeFractionNumerator	= 35,
		ipTickSizeFractionDenominator = 36,
		ipFirstNoticeDate			= 37,
		ipWorkup					= 38,
		ipIsFutureStyleOption		= 39,
		ipIsVariableTickSize		= 40,
	}
	/// <summary>
	/// This interface derives from IUnknown rather than IDispatch, so calls go through the vtable
	/// in declaration order. Reordering, inserting or removing methods would shift every later slot
	/// and make the client call the wrong method. Each signature must also match the type library
	/// exactly, including the MarshalAs attributes.
	/// </summary>
	[Guid("5FAFC409-52EF-4885-85BE-AC9D072D61DF"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeLibType(TypeLibTypeFlags.FOleAutomation)]
	public interface _ICQGCELGeneralEvents
	{
		/// <summary>
		/// event handler <see cref="CQGCEL.CELStarted"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CELStarted ();
		/// <summary>
		/// event handler <see cref="CQGCEL.LineTimeChanged"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void LineTimeChanged ([In] DateTime new_line_time);
		/// <summary>
		/// event handler <see cref="CQGCEL.GWConnectionStatusChanged"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void GWConnectionStatusChanged ([In] eConnectionStatus new_status);
		/// <summary>
		/// event handler <see cref="CQGCEL.DataConnectionStatusChanged"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DataConnectionStatusChanged ([In] eConnectionStatus new_status);
		/// <summary>
		/// event handler <see cref="CQGCEL.IsReady"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void IsReady (ref eReadyStatus ready_status);
		/// <summary>
		/// event handler <see cref="CQGCEL.OnIdle"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void OnIdle ();
		/// <summary>
		/// event handler <see cref="CQGCEL.DataError"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DataError ([In] [MarshalAs(UnmanagedType.IDispatch)] object cqg_error, [In] [MarshalAs(UnmanagedType.BStr)] string error_description);
		/// <summary>
		/// event handler <see cref="CQGCEL.CurrencyRatesChanged"/> 
		/// </summary>	
		[MethodImpl(MethodImplOptions.InternalCall)]
		void CurrencyRatesChanged ([In] [MarshalAs(UnmanagedType.Interface)] CQGCurrencyRates cqg_currency_rates);
	}
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_CELStartedEventHandler();
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_LineTimeChangedEventHandler([In] DateTime new_line_time);
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_GWConnectionStatusChangedEventHandler([In] eConnectionStatus new_status);
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_DataConnectionStatusChangedEventHandler([In] eConnectionStatus new_status);
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_IsReadyEventHandler(out eReadyStatus ready_status);
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_OnIdleEventHandler();
	/// <summary>
	/// The delegate defines event call.
	/// </summary>
	[ComVisible(false)]
	public delegate void _ICQGCELGeneralEvents_CurrencyRatesChangedEventHandler([In] [MarshalAs(UnmanagedType.Interface)] CQGCurrencyRates cqg_currency_rates);
	/// <summary>
	/// This enum defines only the value 0. Any other value received will not match a named member.
	/// </summary>
	public enum eICConnectionStatus : int
	{
		iccsExited					= 0,
	}
}
