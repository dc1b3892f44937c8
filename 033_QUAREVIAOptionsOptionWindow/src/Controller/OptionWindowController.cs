/*
 * Connects an option chain grid control to three models: a symbol resolver, an option metadata
 * manager and an option supervisor that holds the columns. A typed or restored symbol goes through
 * setProposedSymbol. If it matches a full symbol already in the loaded chain, the grid centers on
 * it. Otherwise everything is cleared and the symbol is resolved. Resolution pushes the series
 * list to the grid, and the chosen series subscribes to option data; its arrival synchronizes the
 * grid, positions rows and refreshes the launch symbol. _optionInstrumentDataChangeReason carries
 * state between these handlers and picks how rows are positioned. Start must be called before any
 * events flow, and Release removes every handler Start added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Controller.OperationInvokers;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManager;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisor;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract;
using QUAREVIA.Options.OptionWindow.Model.SymbolResolver;
using QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract;
using QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract;
using QUAREVIA.Options.OptionWindow.UI.Contract;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Release implements IReleasable, and Serialize and Deserialize implement
	/// IArchiveSerializable. The models and helpers it builds in its constructor are released or
	/// disposed in Release.
	/// </summary>
	public sealed class OptionWindowController : IReleasable, IArchiveSerializable
	{
		#region Private Classes

		/// <summary>
		/// Records why the next OptionInstrumentDataChanged arrives, so
		/// onOptionInstrumentDataChanged can choose between restoring saved rows and centering on a
		/// strike. It is reset to External after each handling.
		/// </summary>
		private enum OptionInstrumentDataChangeReason
		{
			External,			// Refresh is initiated by server
			SymbolRemoved,		// ISymbolResolver.SymbolRemoved event has been raised
			ProposedSymbolSet,	// symbol has been changed by user
			/// <summary>
			/// Set by Deserialize. It takes the restore branch of onOptionInstrumentDataChanged, so
			/// the strikes read from the archive decide the focused and top rows.
			/// </summary>
			ProposedSymbolDeserilazied
								// proposed symbol deserilazied from workspace, document, positons grid, window layout
		}

		#endregion Private Classes

		#region Private Fields

		private readonly IRefreshingManager _refreshingManager;
		private readonly IIniFile _iniFile;
		private readonly BrandingHelper _brandingHelper;

		private readonly IOptionWindowControl _optionWindowControl;

		/// <summary>
		/// The grid reads its rows and columns from this adapter. It also converts between row
		/// indices and strike prices.
		/// </summary>
		private readonly OptionWindowDataSource _dataSource;
		private readonly CellSubscriptionManager _cellSubscriptionManager;
		private readonly IOptionMetadataManager _optionMetadataManager;
		private readonly IOptionSupervisor _optionSupervisor;
		private readonly ISymbolResolver _symbolResolver;
		private readonly TitleProvider _titleProvider;

		private readonly OptionWindowAppeareanceManager _optionWindowAppeareanceManager;

		private readonly IOptionValueCalculationContextManager
			_optionValueCalculationContextManager;

		private readonly IOptionPricingContextHolderManager
			_optionPricingContextHolderManager;

		private readonly OptionWindowContextMenuDataBuilder _contextMenuDataBuilder;

		private readonly IViewLauncher _viewLauncher;
		
		/// <summary>
		/// Passed to every view launch in processCommand; SetZallaBexDocumentId replaces it.
		/// </summary>
		private long										_documentId;

		private OptionInstrumentDataChangeReason
			_optionInstrumentDataChangeReason;

		/// <summary>
		/// Rows are remembered by strike, not index, so the same rows can be found again after the
		/// rows are rebuilt. Null means there is no position to restore, and both fields are
		/// cleared after each instrument data change.
		/// </summary>
		private int? _focusedRowStrike;
		private int? _topVisibleRowStrike;
		/// <summary>
		/// Comes from the symbol entry event or the archive, and is passed to
		/// SubscribeToOptionData; it is null until one of those sets it.
		/// </summary>
		private int? _adjacentStrikesCount;
		private string _proposedSymbol;
		/// <summary>
		/// Commodity of the last series subscribed. After a symbol removal it is compared with the
		/// incoming series to skip resubscribing.
		/// </summary>
		private string _optionCommodityWithCountryCode;
		/// <summary>
		/// Series the user picked. Null means the resolver's own series is selected when the series
		/// list is updated.
		/// </summary>
		private int? _selectedOptionSeriesId;

		private readonly RtdCopyToClipboardManager	_rtdCopyToClipboardManager;

		private readonly SystemWidePreferencesConsumer	_systemWidePreferences;

		/// <summary>
		/// Each invoker turns a full symbol into a dialect symbol and hands it to a callback.
		/// Separate instances are used for double-click launches and for launch info.
		/// </summary>
		private readonly DialectSymbolOperationInvoker	_openDefaultDoubleClickViewOperationInvoker;
		private readonly DialectSymbolOperationInvoker	_fillLaunchInfoOperationInvoker;
		/// <summary>
		/// Written only by raiseSelectedSymbolChanged and returned by GetSymbolForLaunchInfo; it is
		/// empty until the first callback.
		/// </summary>
		private string									_dialectSymbolForLaunchInfo;
		#endregion Private Fields

		/// <summary>
		/// Written as the first byte of the archive. Deserialize accepts 1 and this value.
		/// </summary>
		private const int SERIALIZATION_VERSION = 2;
		
		#region Constructors

		/// <summary>
		/// Only refreshingManager, iniFile and brandingHelper are checked for null; the rest are
		/// stored as given. It builds the models first and then the adapters over them, and
		/// subscribes to no events until Start.
		/// </summary>
		public OptionWindowController(
			ICdpAdapter cdpAdapter,
			IRefreshingManager refreshingManager,
			IDataflowTracker dataflowTracker,
			IColumnMetaDataProvider columnMetaDataProvider,
			ITimeZoneManager timeZoneManager,
			IIniFile iniFile,
			IPreferenceManager preferenceManager,
			IAoObjectsFactory aoObjectsFactory,
			IRtdLinkBuilder rtdLinkBuilder,
			long documentId,
			BrandingHelper brandingHelper,
			IOptionValueCalculationContextManager optionValueCalculationContextManager,
			IOptionPricingContextHolderManager optionPricingContextHolderManager,
			IOptionPricingContextHolder optionPricingContextHolder,
			IExpressionResolutionManager expressionResolutionManager,
			IOptionWindowControl optionWindowControl)
		{
			_refreshingManager = refreshingManager.EnsureArgumentNotNull("refreshingManager");
			_iniFile = iniFile.EnsureArgumentNotNull("iniFile");
			_brandingHelper = brandingHelper.EnsureArgumentNotNull("brandingHelper");

			_documentId = documentId;

			_optionWindowControl = optionWindowControl;

			_optionValueCalculationContextManager = optionValueCalculationContextManager;
			_optionPricingContextHolderManager = optionPricingContextHolderManager;

			// Models
			_symbolResolver = new SymbolResolver(
				expressionResolutionManager,
				dataflowTracker);

			_optionMetadataManager = new OptionMetadataManager(
				cdpAdapter,
				dataflowTracker);

			_optionSupervisor = new OptionSupervisor(
				cdpAdapter,
				columnMetaDataProvider,
				timeZoneManager,
				_optionMetadataManager,
				optionValueCalculationContextManager);

			_systemWidePreferences = new SystemWidePreferencesConsumer(
				preferenceManager);

			_optionWindowAppeareanceManager = new OptionWindowAppeareanceManager(
				_systemWidePreferences);

			// Adapters over models
			_dataSource = new OptionWindowDataSource(
				_optionMetadataManager,
				_optionSupervisor,
				_optionWindowAppeareanceManager);

			_cellSubscriptionManager = new CellSubscriptionManager(
				_optionSupervisor,
				_dataSource,
				_optionWindowControl);

			_titleProvider = new TitleProvider(
				_symbolResolver,
				_optionMetadataManager,
				_dataSource,
				optionPricingContextHolder,
				cdpAdapter);

			_contextMenuDataBuilder = new OptionWindowContextMenuDataBuilder(
				_dataSource);

			_viewLauncher = new ViewLauncher(
				aoObjectsFactory);

			_rtdCopyToClipboardManager = new RtdCopyToClipboardManager(
				rtdLinkBuilder,
				expressionResolutionManager,
				cdpAdapter,
				_dataSource,
				_optionSupervisor,
				_optionMetadataManager,
				_optionWindowControl);

			// The controller starts with no symbol. The reason starts as External, so a data
			// change before any symbol is set keeps the current rows.
			_proposedSymbol = string.Empty;
			_optionCommodityWithCountryCode = string.Empty;
			_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.External;

			_openDefaultDoubleClickViewOperationInvoker =
				new DialectSymbolOperationInvoker(expressionResolutionManager);
			_fillLaunchInfoOperationInvoker =
				new DialectSymbolOperationInvoker(expressionResolutionManager);
			_dialectSymbolForLaunchInfo = string.Empty;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Each handler added in Start is removed here. The cell subscription manager goes first,
		/// and the control's handlers are removed after the models are released.
		/// </summary>
		public void Release()
		{
			// IMPORTANT:
			// Unsubscribe from all events here,
			// because some of the released components does not expect events anymore.

			_cellSubscriptionManager.Dispose();
			_systemWidePreferences.Updated -= onSystemWidePreferencesUpdated;
			// Undoes LoadAndSubscribe from Start, after the local handler is removed.
			_systemWidePreferences.Unsubscribe();
			_titleProvider.TitleDataChanged -= onTitleDataChanged;

			// OptionMetadataManager and OptionSupervisor should be released
			// before their subscription to events may lead to unexpected cleanup.
			_optionMetadataManager.OptionInstrumentDataChanged -= onOptionInstrumentDataChanged;
			_optionMetadataManager.Release();
			_optionSupervisor.OptionEntityTypeSpecificationsChanged -= onOptionEntityTypeSpecificationsChanged;
			_optionSupervisor.Release();

			_dataSource.Release();
			_symbolResolver.StatusChanged -= onSymbolResolutionStatusChanged;
			_symbolResolver.SymbolRemoved -= onSymbolResolverSymbolRemoved;
			_symbolResolver.Release();

			_optionWindowControl.CommandExecutionRequested -= onCommandExecutionRequested;
			_optionWindowControl.ContextMenuRequested -= onContextMenuRequested;
			_optionWindowControl.CellVisibilityChanged -= onCellVisibilityChanged;
			_optionWindowControl.SymbolEntered -= onSymbolEntered;
			_optionWindowControl.ColumnsRemovalRequested -= onColumnsRemovalRequested;
			_optionWindowControl.FocusedCellChanged -= onFocusedCellChanged;
			_optionWindowControl.LayoutChanged -= onLayoutChanged;
			_optionWindowControl.OptionSeriesChanged -= onOptionSeriesChanged;

			_refreshingManager.RefreshFinished -= onRefreshFinished;

			// Helpers created in the constructor are disposed last, after no more events can reach
			// them.
			_rtdCopyToClipboardManager.Dispose();

			_openDefaultDoubleClickViewOperationInvoker.Dispose();
			_fillLaunchInfoOperationInvoker.Dispose();

			Log.Info("[OptionWindowController.Release] Released.");
		}

		// IArchiveSerializable method
		public void Serialize(IBitWriter archive)
		{
			// Archive layout is one version byte followed by the fields written by
			// serializeRecentVersion.
			archive.VerifyArgumentNotNull(@"archive");

			// The version goes first so Deserialize can pick the matching reader before touching
			// any field.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		// IArchiveSerializable method
		public void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull("archive");

			var serializationVersion = archive.ReadByte();
			Log.Info("[OptionWindowController.Deserialize] Started. Version: {0}.",
				serializationVersion);

			// Version 1 lacks the trailing selected series id that version 2 adds. An unknown
			// version reads nothing further.
			switch (serializationVersion)
			{
				case 1:
					deserializeVersion1(archive);
					break;

				case SERIALIZATION_VERSION:
					deserializeVersion2(archive);
					break;

				default:
					// If Verify returns, the steps after the switch still run with the fields as
					// they were before the call.
					QUAREVIAUtils.Verify(
						false,
						"Not supported serialization version {0} of type {1}.",
						serializationVersion,
						GetType());

					break;
			}

			// The title gets the restored symbol, and the reason is marked so the next instrument
			// data change restores rows from the read strikes instead of centering. No resolution
			// is started here.
			_titleProvider.SetProposedSymbol(_proposedSymbol);
			_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.ProposedSymbolDeserilazied;
			synchronize();

			Log.Info("[OptionWindowController.Deserialize] Finished.");
		}

		public event EventHandler<DataEventArgs<string>> CommodityChanged;
		public event EventHandler<DataEventArgs<TitleData>> TitleChanged;
		public event EventHandler<EventArgs> DataLayoutChanged;
		public event EventHandler<EventArgs> SelectedSymbolChanged;

		// Request to IOptionWindowControl.
		public event EventHandler<EventArgs> AddColumnsDialogRequested;

		// Request to ISettingsViewController
		public event EventHandler<EventArgs> WhatIfDialogRequested;

		// Requests to IPreferenceManager
		public event EventHandler<EventArgs> OptionPreferencesDialogRequested;
		public event EventHandler<EventArgs> PreferencesDialogRequested;

		/// <summary>
		/// Call once after construction. The data source starts before the grid is given it, and
		/// all handlers are added before the data source is attached.
		/// </summary>
		public void Start()
		{
			_dataSource.Start();

			_refreshingManager.RefreshFinished += onRefreshFinished;

			// IOptionWindowControl events
			_optionWindowControl.OptionSeriesChanged += onOptionSeriesChanged;
			_optionWindowControl.CellVisibilityChanged += onCellVisibilityChanged;
			_optionWindowControl.SymbolEntered += onSymbolEntered;
			_optionWindowControl.ColumnsRemovalRequested += onColumnsRemovalRequested;
			_optionWindowControl.FocusedCellChanged += onFocusedCellChanged;
			_optionWindowControl.LayoutChanged += onLayoutChanged;
			_optionWindowControl.ContextMenuRequested += onContextMenuRequested;
			_optionWindowControl.CommandExecutionRequested += onCommandExecutionRequested;

			_optionWindowControl.AttachDataSource(_dataSource);

			_symbolResolver.StatusChanged += onSymbolResolutionStatusChanged;
			_symbolResolver.SymbolRemoved += onSymbolResolverSymbolRemoved;
			_optionMetadataManager.OptionInstrumentDataChanged += onOptionInstrumentDataChanged;
			_optionSupervisor.OptionEntityTypeSpecificationsChanged += onOptionEntityTypeSpecificationsChanged;
			_titleProvider.TitleDataChanged += onTitleDataChanged;

			// Preferences are loaded before the Updated handler is added, so the initial load does
			// not go through onSystemWidePreferencesUpdated.
			_systemWidePreferences.LoadAndSubscribe(string.Empty);
			_systemWidePreferences.Updated += onSystemWidePreferencesUpdated;
		}

		/// <param name="symbol">Can be null or empty.</param>
		public void SetupDefaultLayout(string symbol)
		{
			// Columns come from the ini DefaultLayout key or, if none parse, from sixteen built-in
			// columns mirrored around the strike. The symbol falls back to the last used one. The
			// strike band position follows where Strike sits in the layout.
			Log.Info("[OptionWindowController.SetupDefaultLayout] Symbol: {0}.", symbol);

			var defaultColumnLayout = readColumnLayoutFromIni(_iniFile);
			// Empty when the key is missing or blank, or every entry in it was malformed.
			if (defaultColumnLayout.Count == 0)
			{
				// Option Monitor layout sets due to wire IDC
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "COI"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "DElta"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "ImpliedVolatility"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "OptionNetChange"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "OptionPrice"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "TheoreticalValue"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "Ask"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Call, "Bid"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "Bid"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "Ask"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "TheoreticalValue"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "OptionPrice"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "OptionNetChange"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "ImpliedVolatility"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "DElta"));
				defaultColumnLayout.Add(
					new Tuple<OptionType, string>(OptionType.Put, "COI"));
			}

			// Strike entries add no entity, because the strike column belongs to the data source;
			// they only mark the band position.
			foreach (var optionTypeColumnId in defaultColumnLayout)
			{
				if (optionTypeColumnId.Item2 != @"Strike")
				{
					_optionSupervisor.AddOptionEntity(
						optionTypeColumnId.Item1,
						ColumnTypeId.CreateDataLabelId(optionTypeColumnId.Item2));
				}
			}

			// Null or empty input takes the last used symbol from the ini file, or the branding
			// default contract name if none can be read.
			var symbolToBeSettedUp = string.IsNullOrEmpty(symbol) ? getLastUsedSymbol() : symbol;
			setProposedSymbol(symbolToBeSettedUp);
			synchronize();

			_optionWindowControl.ScrollToLeft();

			var itemRelativePosition = ItemRelativePosition.Center;
			// First and Last are safe because the list is non-empty here. For example,
			// "Strike;Call.Bid" does not parse because the Strike entry has only one part.
			// "Call.Strike;Call.Bid;Put.Bid;" gives Begin. The built-in layout has no Strike
			// entry, so it gives Center.
			if (defaultColumnLayout.First().Item2 == @"Strike")
			{
				itemRelativePosition = ItemRelativePosition.Begin;
			}
			else if (defaultColumnLayout.Last().Item2 == @"Strike")
			{
				itemRelativePosition = ItemRelativePosition.End;
			}

			_optionWindowControl.MoveStrikeBand(itemRelativePosition);
		}

		/// <param name="symbol">Can be null or empty.</param>
		public void SetProposedSymbol(string symbol)
		{
			Log.Info("[OptionWindowController.SetProposedSymbol] Symbol: {0}.", symbol);

			// Unlike SetupDefaultLayout, a null or empty symbol is ignored rather than replaced by
			// the last used one.
			if (!string.IsNullOrEmpty(symbol))
			{
				setProposedSymbol(symbol);
			}
		}

		public void Resolve()
		{
			Log.Info("[OptionWindowController.Resolve] Proposed symbol: {0}.", _proposedSymbol);

			// The outcome arrives later through onSymbolResolutionStatusChanged and
			// onSymbolResolverSymbolRemoved.
			_symbolResolver.Resolve(_proposedSymbol);
		}

		public void ShowSymbolEntryControl(string initialText)
		{
			_optionWindowControl.ShowSymbolEntryControl(initialText);
		}

		public string GetSymbolForLaunchInfo()
		{
			return _dialectSymbolForLaunchInfo;
		}

		public void Refresh()
		{
			// Called from onRefreshFinished. The data source refreshes before the grid, and cell
			// subscriptions and the title refresh after it.
			_dataSource.Refresh();

			_optionWindowControl.Refresh();

			_cellSubscriptionManager.Refresh();
			_titleProvider.Refresh();
		}

		/// <summary>
		/// Yields one ColumnData per entity of the given side, in the order the supervisor returns
		/// the ids. The result is built lazily as the caller enumerates.
		/// </summary>
		public IEnumerable<ColumnData> GetColumns(OptionType optionType)
		{
			foreach (var optionEntityId in _optionSupervisor.GetOptionEntityIds(optionType))
			{
				var columnType = _optionSupervisor.GetOptionEntityTypeId(optionEntityId);
				var columnData = new ColumnData(columnType, null, string.Empty);
				yield return columnData;
			}
		}

		/// <summary>
		/// Each column is added to every side that lacks an entity of the same type. For example,
		/// if only Call Bid exists, adding Bid creates just Put Bid.
		/// </summary>
		public void AddColumns(IEnumerable<ColumnData> columns)
		{
			var optionEntityIdsOfCalls = _optionSupervisor.GetOptionEntityIds(OptionType.Call);
			var optionEntityIdsOfPuts = _optionSupervisor.GetOptionEntityIds(OptionType.Put);

			foreach (var columnData in columns)
			{
				if (!optionEntityIdsOfCalls.Any(
					entityId => doesContainColumn(columnData.TypeId, entityId)))
				{
					_optionSupervisor.AddOptionEntity(OptionType.Call, columnData.TypeId);
				}

				if (!optionEntityIdsOfPuts.Any(
					entityId => doesContainColumn(columnData.TypeId, entityId)))
				{
					_optionSupervisor.AddOptionEntity(OptionType.Put, columnData.TypeId);
				}
			}

			// The grid must synchronize before DataLayoutChanged so listeners see the new columns.
			synchronize();
			onDataLayoutChanged();
		}

		public void UpdateCellSubscription()
		{
			// Only posts a request; the manager decides when subscriptions are actually rebuilt.
			_cellSubscriptionManager.PostSubscriptionUpdateRequest();
		}

		public void SetZallaBexDocumentId(long documentId)
		{
			_documentId = documentId;
		}

		public void SetOptionPreferenceSettings(OptionPreferenceSettings optionPreferenceSettings)
		{
			_optionWindowAppeareanceManager.SetOptionPreferenceSettings(optionPreferenceSettings);
			// The data source is told after the settings change so it can reapply appearance.
			_dataSource.OnAppearanceManagerUpdated();
		}

		public void RemoveOptionValueCalculationContexts()
		{
			_optionValueCalculationContextManager.RemoveOptionValueCalculationContexts();
		}

		#endregion Public Methods

		#region Private Methods

		private void onOptionSeriesChanged(
			object sender, DataEventArgs<OptionSeries> e)
		{
			// Once a series is stored, every later change is stored. Until then, only a series
			// different from the resolver's is stored. For example, with resolver series 7 and
			// nothing stored, picking 7 leaves null and picking 9 stores 9.
			if (_selectedOptionSeriesId.HasValue
				|| (e.Data.Id != _symbolResolver.ResolvedData.OptionSeriesId))
			{
				_selectedOptionSeriesId = e.Data.Id;
			}

			// The title is cleared and a pending copy cancelled before the early return, so they
			// happen on every series change.
			_titleProvider.Clear();
			_rtdCopyToClipboardManager.CancelCopy();

			// After a symbol removal re-resolves to the same commodity, the existing subscription
			// is kept. Only the reason is reset, and no resubscribe happens.
			if (_optionInstrumentDataChangeReason == OptionInstrumentDataChangeReason.SymbolRemoved
				&& _optionCommodityWithCountryCode == e.Data.QuareviaOptionCommodityWithCountryCode)
			{
				_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.External;
				return;
			}

			// Only a non-empty display symbol replaces the title's proposed symbol.
			if (!string.IsNullOrEmpty(e.Data.DisplaySymbol))
			{
				_titleProvider.SetProposedSymbol(e.Data.DisplaySymbol);
			}

			// The calculation contexts are replaced by one call and one put context for the series
			// month and year.
			RemoveOptionValueCalculationContexts();
			var monthSpecification = new MonthSpecification(e.Data.MonthCode, e.Data.Year);
			var calcContextIdCall = new OptionValueCalculationContextId(
				monthSpecification.YearCode,
				monthSpecification.MonthCode,
				OptionType.Call);
			var calcContextIdPut = new OptionValueCalculationContextId(
				monthSpecification.YearCode,
				monthSpecification.MonthCode,
				OptionType.Put);
			_optionValueCalculationContextManager.MergeOptionValueCalculationContextIds(
				new[] { calcContextIdCall, calcContextIdPut });

			CommodityChanged?.Invoke(this, new DataEventArgs<string>(e.Data.QuareviaOptionCommodityWithCountryCode));
			// Subscribes with the resolver's strike and the adjacent strike count. The data
			// arrives later through onOptionInstrumentDataChanged.
			_optionMetadataManager.SubscribeToOptionData(
				e.Data,
				_symbolResolver.ResolvedData.Strike,
				_adjacentStrikesCount);

			// Stored after subscribing, for the symbol-removal comparison above on the next series
			// change.
			_optionCommodityWithCountryCode = e.Data.QuareviaOptionCommodityWithCountryCode;
		}

		private void onSymbolResolutionStatusChanged(object sender, EventArgs e)
		{
			Log.Info(
				"[OptionWindowController.onSymbolResolutionStatusChanged] " +
					"proposedSymbol: {0}, FullSymbol: {1}, Status: {2}.",
				_proposedSymbol,
				_symbolResolver.ResolvedData.QuareviaFullSymbol,
				_symbolResolver.Status);

			// On failure the commodity is cleared, all models are emptied and the grid shows
			// nothing. If the failing symbol is the stored last used one, it is reset to the
			// default so SetupDefaultLayout does not pick it again.
			if (_symbolResolver.Status == ResolutionStatus.Unresolved)
			{
				CommodityChanged?.Invoke(this, new DataEventArgs<string>(string.Empty));
				clear();
				synchronize();

				Log.Warn("[OptionWindowController.onSymbolResolutionStatusChanged] Failed to resolve symbol: {0}.", _proposedSymbol);

				if (getLastUsedSymbol() == _proposedSymbol)
				{
					setLastUsedSymbol(_brandingHelper.DefaultContractName);
				}

				return;
			}

			// On success the grid gets the series list, selecting the user's stored series if any
			// and otherwise the resolver's. Other statuses do nothing.
			if (_symbolResolver.Status == ResolutionStatus.Resolved)
			{
				_optionWindowControl.UpdateOptionSeries(
					_symbolResolver.ResolvedData.OptionSeries,
					_selectedOptionSeriesId ?? _symbolResolver.ResolvedData.OptionSeriesId);
			}
		}

		private void onSymbolResolverSymbolRemoved(object sender, EventArgs e)
		{
			Log.Info("[OptionWindowController.onSymbolResolverSymbolRemoved] Re-resolving {0}.", _proposedSymbol);

			// Marks the reason before re-resolving the same proposed symbol, so
			// onOptionSeriesChanged and onOptionInstrumentDataChanged can tell this path apart.
			_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.SymbolRemoved;

			_symbolResolver.Resolve(_proposedSymbol);
		}

		private string getLastUsedSymbol()
		{
			try
			{
				// Returns the default contract name when the key is missing, and also after an
				// InvalidOperationException, which is only logged. Other exceptions propagate.
				return _iniFile.GetValue(
					OPTION_INI_SECTION_NAME,
					LAST_USED_SYMBOL_INI_PARAMETER_NAME,
					_brandingHelper.DefaultContractName);
			}
			catch (InvalidOperationException ioe)
			{
				Log.Warn("[OptionWindowController.getLastUsedSymbol] Ini file read error. Section: {0}, key: {1}. {2}.",
					OPTION_INI_SECTION_NAME,
					LAST_USED_SYMBOL_INI_PARAMETER_NAME,
					ioe);
			}

			return _brandingHelper.DefaultContractName;
		}

		private void setLastUsedSymbol(string symbol)
		{
			// A null or empty symbol is stored as the default contract name. Write errors of type
			// InvalidOperationException are only logged.
			string lastUsedSymbol = string.IsNullOrEmpty(symbol) ? _brandingHelper.DefaultContractName : symbol;

			try
			{
				_iniFile.SetValue(
					OPTION_INI_SECTION_NAME,
					LAST_USED_SYMBOL_INI_PARAMETER_NAME,
					lastUsedSymbol);
			}
			catch (InvalidOperationException ioe)
			{
				Log.Warn("[OptionWindowController.setLastUsedSymbol] Ini file write error. Section: {0}, key: {1}. {2}.",
					OPTION_INI_SECTION_NAME,
					LAST_USED_SYMBOL_INI_PARAMETER_NAME,
					ioe);
			}
		}

		/// <param name="symbol">Can be null or empty.</param>
		private void setProposedSymbol(string symbol)
		{
			// The symbol is stored, shown in the title, persisted and announced as a layout change
			// before it is looked up, as the existing note requires.
			_proposedSymbol = symbol;

			_titleProvider.SetProposedSymbol(symbol);
			setLastUsedSymbol(symbol);
			onDataLayoutChanged();

			var symbolSpecification = findSymbolSpecification(symbol);
			// Title shall be set first (above) to be available at the moment of launch info setting
			if (ReferenceEquals(symbolSpecification, SymbolSpecification.Empty))
			{
				clear();
				synchronize();

				_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.ProposedSymbolSet;

				Resolve();
			}
			else
			{
				// int.MinValue as the fallback means no centering when the specification has no
				// strike.
				centerRowByCommodityStrike(symbol, int.MinValue);

				_topVisibleRowStrike = null;
				_focusedRowStrike = null;

				_fillLaunchInfoOperationInvoker.Invoke(
					symbolSpecification.FullSymbol, raiseSelectedSymbolChanged);
			}
		}

		private SymbolSpecification getOptionSymbol(OptionEntityId optionEntity, int rowIndex)
		{
			// Returns null for a row outside the grid, and getQuareviaSymbolForSelectedOption maps
			// that to an empty string.
			if (!isValidRow(rowIndex))
			{
				return null;
			}

			var optionType = getOptionType(optionEntity);
			var row = _dataSource.Rows.ElementAt(rowIndex);

			return _optionMetadataManager.GetSymbolSpecification(optionType, row.StrikeId);
		}

		private OptionType getOptionType(OptionEntityId optionEntity)
		{
			// The strike column has no option type in the supervisor, so it is treated as Call.
			var optionType = _dataSource.IsStrikeOptionEntity(optionEntity)
				? OptionType.Call
				: _optionSupervisor.GetOptionType(optionEntity);
			return optionType;
		}

		private bool doesContainColumn(ColumnTypeId columnTypeId, OptionEntityId entityId)
		{
			return _optionSupervisor.GetOptionEntityTypeId(entityId) == columnTypeId;
		}

		private void onRefreshFinished(object sender, EventArgs e)
		{
			Refresh();
		}

		private void onCellVisibilityChanged(object sender, EventArgs e)
		{
			_cellSubscriptionManager.PostSubscriptionUpdateRequest();
		}

		private void onLayoutChanged(object sender, EventArgs e)
		{
			onDataLayoutChanged();
		}

		private void onDataLayoutChanged()
		{
			DataLayoutChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		private void onContextMenuRequested(object sender, ContextMenuRequestedEventArgs e)
		{
			// The result is written into the event args for the sender to read.
			e.ContextMenuData = _contextMenuDataBuilder.Build(e.ActionContext);
		}

		private void onCommandExecutionRequested(object sender, CommandExecutionRequestedEventArgs e)
		{
			processCommand(e.Command, e.Context);
		}

		private void processCommand(OptionWindowCommand command, OptionWindowActionContext context)
		{
			// CopyAll and any command not listed do nothing.
			switch (command)
			{
				case OptionWindowCommand.OpenTimeAndSalesView:
					_viewLauncher.LaunchTimeAndSalesView(_documentId);
					break;

				case OptionWindowCommand.OpenSnapQuoteView:
					_viewLauncher.LaunchSnapQuoteView(_documentId);
					break;

				case OptionWindowCommand.OpenTradingView:
					_viewLauncher.LaunchPreferredTriView(_documentId);
					break;

				case OptionWindowCommand.OpenIntradayChartView:
					_viewLauncher.LaunchIntradayChartView(_documentId);
					break;

				case OptionWindowCommand.OpenHistoricalChartView:
					_viewLauncher.LaunchHistoricalChartView(_documentId);
					break;

				case OptionWindowCommand.OpenWhatIfDialog:
					WhatIfDialogRequested.InvokeEventHandler(this, EventArgs.Empty);
					break;

				case OptionWindowCommand.OpenColumnManagerDialog:
					AddColumnsDialogRequested.InvokeEventHandler(this, EventArgs.Empty);
					break;

				case OptionWindowCommand.SaveColumnsAsDefault:
					// Writes the current grid column order as the ini default that
					// SetupDefaultLayout reads.
					writeColumnLayoutToIni(_iniFile);
					break;

				case OptionWindowCommand.OpenOptionPreferencesDialog:
					OptionPreferencesDialogRequested.InvokeEventHandler(this, EventArgs.Empty);
					break;

				case OptionWindowCommand.OpenPreferencesDialog:
					PreferencesDialogRequested.InvokeEventHandler(this, EventArgs.Empty);
					break;

				case OptionWindowCommand.OpenDefaultDoubleClickView:
					openDefaultDoubleClickView(context.Column, context.Row);
					break;

				case OptionWindowCommand.CopyToExcel:
					_rtdCopyToClipboardManager.Copy(context);
					break;

				case OptionWindowCommand.CopyAllToExcel:
					_rtdCopyToClipboardManager.CopyAll();
					break;

				case OptionWindowCommand.CopyAll:
					// Nothing to do
					break;
			}
		}

		private void openDefaultDoubleClickView(IOptionWindowColumn column, IOptionWindowRow row)
		{
			Log.Info("[OptionWindowController.openDefaultDoubleClickView] Start.");

			// Nothing launches for a missing cell, the strike column, or a strike with no symbol
			// specification. The cast throws InvalidCastException for any other
			// IOptionWindowColumn implementation.
			if (row == null || column == null)
			{
				return;
			}

			var castedColumn = (OptionWindowColumn)column;
			if (_dataSource.IsStrikeOptionEntity(castedColumn.OptionEntityId))
			{
				return;
			}

			var optionType = getOptionType(castedColumn.OptionEntityId);
			var symbolSpecification = _optionMetadataManager.GetSymbolSpecification(
				optionType,
				row.StrikeId);
			if (symbolSpecification == null)
			{
				return;
			}

			// The full symbol is converted to a dialect symbol, and the callback opens or
			// activates the view with it.
			_openDefaultDoubleClickViewOperationInvoker.Invoke(
				symbolSpecification.FullSymbol,
				dialectSymbol => _viewLauncher.ActivateOrLaunchDefaultDoubleClickView(
					_documentId,
					dialectSymbol));

			Log.Info(
				"[OptionWindowController.openDefaultDoubleClickView] Finish. FullSymbol: {0}.",
				symbolSpecification.FullSymbol);
		}

		private void onFocusedCellChanged(
			object sender, FocusedCellChangedEventArgs eventArgs)
		{
			// Changes onto rows outside the grid are ignored entirely.
			if (!isValidRow(eventArgs.FocusedRowIndex))
			{
				return;
			}

			// DataLayoutChanged fires only when moving between two different valid rows.
			if ((eventArgs.FocusedRowIndex != eventArgs.PreviousFocusedRowIndex)
				&& isValidRow(eventArgs.PreviousFocusedRowIndex))
			{
				onDataLayoutChanged();
			}

			var currentEntityId = _dataSource.GetOptionEntityId(eventArgs.FocusedColumnIndex);
			if (currentEntityId == null || _dataSource.IsStrikeOptionEntity(currentEntityId))
			{
				return;
			}

			// On the same row, moving between columns of the same side keeps the same option, so
			// launch info is not refreshed. For example, Call Bid to Call Ask on row 5 stops here,
			// while Call Ask to Put Bid continues.
			if (isValidRow(eventArgs.PreviousFocusedRowIndex)
				&& eventArgs.FocusedRowIndex == eventArgs.PreviousFocusedRowIndex)
			{
				var previousEntityId = _dataSource.GetOptionEntityId(
					eventArgs.PreviousFocusedColumnIndex);
				if (previousEntityId != null && !_dataSource.IsStrikeOptionEntity(previousEntityId))
				{
					var previousOptionType = getOptionType(previousEntityId);
					var currentOptionType = getOptionType(currentEntityId);
					if (currentOptionType == previousOptionType)
					{
						return;
					}
				}
			}

			var symbol = getQuareviaSymbolForSelectedOption();
			_fillLaunchInfoOperationInvoker.Invoke(symbol, raiseSelectedSymbolChanged);
		}

		private bool isValidRow(int rowIndex)
		{
			// Enumerates the rows on each call to count them. Negative indices such as -1 are
			// invalid.
			return 0 <= rowIndex && rowIndex < _dataSource.Rows.Count();
		}

		private void onSymbolEntered(object sender, SymbolEnteredEventArgs e)
		{
			Log.Info(
				"[OptionWindowController.onSymbolEntered] Symbol: {0}, AdjacentStrikesCount {1}.",
				e.Symbol,
				e.AdjacentStrikesCount);

			// The commodity is cleared before the new symbol is processed. The adjacent count is
			// stored after setProposedSymbol returns and is read later by onOptionSeriesChanged.
			CommodityChanged.InvokeEventHandler(this, new DataEventArgs<string>(string.Empty));
			setProposedSymbol(e.Symbol);
			_adjacentStrikesCount = e.AdjacentStrikesCount;
		}

		private void onColumnsRemovalRequested(
			object sender, DataEventArgs<IEnumerable<IOptionWindowColumn>> e)
		{
			// The grid synchronizes after removal, then the layout change is announced.
			removeColumns(e.Data);

			synchronize();
			onDataLayoutChanged();
		}

		private void removeColumns(IEnumerable<IOptionWindowColumn> columns)
		{
			// The foreach cast throws for any column that is not an OptionWindowColumn. The strike
			// column is skipped because it has no entity.
			foreach (OptionWindowColumn column in columns)
			{
				if (!_dataSource.IsStrikeColumn(column))
				{
					_optionSupervisor.RemoveOptionEntity(column.OptionEntityId);
				}
			}
		}

		private void onOptionInstrumentDataChanged(
			object sender, DataEventArgs<int> e)
		{
			Log.Info("[OptionWindowController.onOptionInstrumentDataChanged] " +
				"_optionInstrumentDataChangeReason: {0}.", _optionInstrumentDataChangeReason);

			// For server refreshes, the current rows are captured as strikes before synchronize
			// rebuilds the rows, so they can be found again afterwards.
			if (_optionInstrumentDataChangeReason == OptionInstrumentDataChangeReason.External)
			{
				updateFocusedAndTopVisibleRowsStrikes();
			}

			// Option outputs are added before synchronize so the rebuilt grid includes them.
			_optionSupervisor.AddOptionOutputs();

			synchronize();

			// After a new or removed symbol, the grid centers on the resolved symbol's strike or
			// on the strike in e.Data. External and deserialized changes restore the saved rows
			// instead.
			if (_optionInstrumentDataChangeReason == OptionInstrumentDataChangeReason.ProposedSymbolSet
				|| _optionInstrumentDataChangeReason == OptionInstrumentDataChangeReason.SymbolRemoved)
			{
				centerRowByCommodityStrike(_symbolResolver.ResolvedData.QuareviaFullSymbol, e.Data);
			}
			else
			{
				setFocusedAndTopVisibleRows();
			}

			// The reason and saved strikes are one-shot; they are reset so the next change counts
			// as External with nothing to restore.
			_optionInstrumentDataChangeReason = OptionInstrumentDataChangeReason.External;
			_topVisibleRowStrike = null;
			_focusedRowStrike = null;

			var symbol = getQuareviaSymbolForSelectedOption();
			_fillLaunchInfoOperationInvoker.Invoke(symbol, raiseSelectedSymbolChanged);
		}

		private void onTitleDataChanged(object sender, DataEventArgs<TitleData> e)
		{
			TitleChanged.InvokeEventHandler(this, e);
		}

		private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
		{
			_dataSource.OnAppearanceManagerUpdated();
		}

		private void updateFocusedAndTopVisibleRowsStrikes()
		{
			// Converts the grid's focused and top row indices into strikes; serializeRecentVersion
			// also uses it to capture position.
			var focusedRowIndex = _optionWindowControl.GetFocusedRowIndex();
			var topVisibleRowIndex = _optionWindowControl.GetTopRowIndex();
			_focusedRowStrike = _dataSource.GetStrikePrice(focusedRowIndex);
			_topVisibleRowStrike = _dataSource.GetStrikePrice(topVisibleRowIndex);
		}

		private void setFocusedAndTopVisibleRows()
		{
			// The inverse of updateFocusedAndTopVisibleRowsStrikes, applied after the rows are
			// rebuilt.
			var focusedRowIndex = _dataSource.GetRowIndex(_focusedRowStrike);
			var topVisibleRowIndex = _dataSource.GetRowIndex(_topVisibleRowStrike);
			_optionWindowControl.SetFocusedRowIndex(focusedRowIndex);
			_optionWindowControl.SetTopRowIndex(topVisibleRowIndex);
		}

		// Backward compatibility method: 
		// Now we can't calculate correct IV and theoretical value form the first update. 
		// But, only for different commodities with the same proposed symbol, like CL:sim1 and CL:cc1.
		// So here we center the grid over by incoming new at-the-money strike.
		// If symbol specification is valid we should use information from it because at-the-money strike 
		// is calculated as difference between underlying and round strike, the obtained value is not integer
		// for base metals.
		// Round strike value is used as a workaround in case of invalid symbol specification.
		//
		private void centerRowByCommodityStrike(string symbol, int atTheMoneyStrike)
		{
			var symbolSpec = findSymbolSpecification(symbol);

			// Here we getting round strike value.
			int strikePrice;
			// The specification's strike wins when present. For example, with no specification and
			// atTheMoneyStrike 1500, the row for 1500 is centered if it exists.
			if (!ReferenceEquals(symbolSpec, SymbolSpecification.Empty)
				&& symbolSpec.Strike != int.MinValue)
			{
				strikePrice = symbolSpec.Strike;
			}
			else
			{
				strikePrice = atTheMoneyStrike;
			}

			// int.MinValue marks no known strike, as passed from setProposedSymbol.
			if (strikePrice == int.MinValue)
			{
				return;
			}

			var atTheMoneyRowIndex = _dataSource.GetRowIndex(strikePrice);
			// A negative index means the strike is not among the grid rows.
			if (atTheMoneyRowIndex < 0)
			{
				return;
			}

			_optionWindowControl.CenterRow(atTheMoneyRowIndex);
		}

		private SymbolSpecification findSymbolSpecification(string symbol)
		{
			// Exact full-symbol match against the loaded specifications. The result is never null,
			// so callers test for SymbolSpecification.Empty by reference.
			var symbolSpec = _optionMetadataManager.GetSymbolSpecifications().FirstOrDefault(
				spec => spec.FullSymbol == symbol);
			return symbolSpec ?? SymbolSpecification.Empty;
		}

		private void onOptionEntityTypeSpecificationsChanged(object sender, EventArgs e)
		{
			Log.Info("[OptionWindowController.onOptionEntityTypeSpecificationsChanged].");
			synchronize();
		}

		private void synchronize()
		{
			// The data source is rebuilt first so the control synchronizes against current rows
			// and columns.
			_dataSource.Synchronize();
			_optionWindowControl.Synchronize();
		}

		private void clear()
		{
			// Contexts, columns, metadata and title are emptied. The user's series choice is
			// dropped, and the grid gets an empty series list with no selection.
			RemoveOptionValueCalculationContexts();
			_optionSupervisor.Clear();
			_optionMetadataManager.Clear();
			_titleProvider.Clear();
			_selectedOptionSeriesId = null;
			_optionWindowControl.UpdateOptionSeries(new OptionSeries[0], null);

			Log.Info("[OptionWindowController.clear] Cleared.");
		}

		/// <returns>
		/// Null if it is not option; empty string if no option selected (just empty space);
		/// </returns>
		private string getQuareviaSymbolForSelectedOption()
		{
			// Reads the focused column and row from the grid control, not from saved state.
			int selectedColumnIndex = _optionWindowControl.GetFocusedColumnIndex();
			OptionEntityId optionEntityId = _dataSource.GetOptionEntityId(selectedColumnIndex);

			bool isNotOption = (optionEntityId == null) || (_dataSource.IsStrikeOptionEntity(optionEntityId));
			if (isNotOption)
			{
				return null;
			}

			SymbolSpecification specification = getOptionSymbol(optionEntityId,
				_optionWindowControl.GetFocusedRowIndex());
			if (specification != null)
			{
				return specification.FullSymbol;
			}

			// Means "empty" - due to behavior of RtdLinkCode.BuidlLaunchCmd
			return string.Empty;
		}

		private void raiseSelectedSymbolChanged(string dialectSymbol)
		{
			// The symbol is stored before the event, so handlers calling GetSymbolForLaunchInfo
			// see the new value.
			_dialectSymbolForLaunchInfo = dialectSymbol;
			SelectedSymbolChanged?.Invoke(this, EventArgs.Empty);
		}

		#region Archive Serialization and Deserialization

		private void serializeRecentVersion(IBitWriter archive)
		{
			// Refreshes the strikes from the grid first so the archive holds the current position.
			// The write order must match deserializeVersion1, followed by the series id.
			updateFocusedAndTopVisibleRowsStrikes();
			archive.WriteNullableInt32(_focusedRowStrike);
			archive.WriteNullableInt32(_topVisibleRowStrike);
			archive.WriteNullableInt32(_adjacentStrikesCount);
			archive.WriteString(_proposedSymbol);
			archive.Serialize(_optionMetadataManager);
			archive.Serialize(_optionSupervisor);
			archive.Serialize(_optionWindowControl);
			archive.WriteNullableInt32(_selectedOptionSeriesId);
		}

		private void deserializeVersion1(IBitReader archive)
		{
			_focusedRowStrike = archive.ReadNullableInt32();
			_topVisibleRowStrike = archive.ReadNullableInt32();
			_adjacentStrikesCount = archive.ReadNullableInt32();
			_proposedSymbol = archive.ReadString();
			archive.Deserialize(_optionMetadataManager);
			archive.Deserialize(_optionSupervisor);

			// The data source is rebuilt from the restored models before the grid control reads
			// its part of the archive, matching the write order.
			_dataSource.Synchronize();

			archive.Deserialize(_optionWindowControl);
		}

		private void deserializeVersion2(IBitReader archive)
		{
			deserializeVersion1(archive);
			// Version 2 is the version 1 layout plus the nullable selected series id.
			_selectedOptionSeriesId = archive.ReadNullableInt32();
		}

		#region Ini Layout

		private const string OPTION_INI_SECTION_NAME = @"OptionWindow";

		private const string LAST_USED_SYMBOL_INI_PARAMETER_NAME = @"LastUsedSymbol";

		private const string DEFAULT_LAYOUT_INI_PARAMETER_NAME = @"DefaultLayout";

		// OptionType.Name1.Name2;
		private const string COLUMN_DESCRIPTION_FORMAT = @"{0}.{1};";

		/// <summary>
		/// Entries are separated by semicolons and their two parts by a dot, giving values such as
		/// "Call.Bid;Put.Ask;".
		/// </summary>
		private const string COLUMN_DESCRIPTION_PARTS_SEPARATOR_IN_INI_FILE = @".";
		private const string COLUMNS_SEPARATOR_IN_INI_FILE = @";";

		private static List<Tuple<OptionType, string>> readColumnLayoutFromIni(IIniFile iniFile)
		{
			// Empty entries are dropped. An entry without exactly two parts, or whose first part
			// is not an OptionType name, is logged and skipped. For example,
			// "Call.Bid;Bid;Put.Ask" yields two tuples.
			var result = new List<Tuple<OptionType, string>>();

			var columnsData =
				iniFile.GetValue(
					OPTION_INI_SECTION_NAME,
					DEFAULT_LAYOUT_INI_PARAMETER_NAME,
					string.Empty)
					.Split(
						new[] { COLUMNS_SEPARATOR_IN_INI_FILE },
						StringSplitOptions.RemoveEmptyEntries);

			foreach (var columnData in columnsData)
			{
				var columnDescription = columnData.Split(
					new[] { COLUMN_DESCRIPTION_PARTS_SEPARATOR_IN_INI_FILE },
					StringSplitOptions.RemoveEmptyEntries);
				if (columnDescription.Length != 2
					|| !Enum.TryParse(columnDescription[0], out OptionType optionType))
				{
					Log.Error("[OptionWindowController.readColumnLayoutFromIni] " +
						"Unexpected option type in column description.");
					continue;
				}

				var columnKey = columnDescription[1];
				result.Add(new Tuple<OptionType, string>(optionType, columnKey));
			}

			return result;
		}

		/// <summary>
		/// Columns are written in grid display order. Non-label columns and columns without a key
		/// are dropped, and Strike is written under the call option type.
		/// </summary>
		private void writeColumnLayoutToIni(IIniFile iniFile)
		{
			var sb = new StringBuilder();
			// The strike column gets the Call type from getOptionType, so it is written as
			// "Call.Strike;", which SetupDefaultLayout uses only for band position.
			foreach (var columnIndex in _optionWindowControl.GetOrderedColumnIndices())
			{
				var column = _dataSource.Columns.ElementAt(columnIndex) as OptionWindowColumn;
				if (column is null)
				{
					continue;
				}

				string columnKey;
				if (_dataSource.IsStrikeColumn(column))
				{
					columnKey = @"Strike";
				}
				else
				{
					var columnType = _optionSupervisor.GetOptionEntityTypeId(column.OptionEntityId);
					if (columnType.ColumnType != ColumnType.DataLabelColumn)
					{
						Log.Error(
							"[OptionWindowController.writeColumnLayoutToIni] " +
							"Unexpected column type. Option Monitors shows strike and label " +
							"columns only.");
						continue;
					}

					columnKey = columnType.GetColumnKey<string>();
					if (string.IsNullOrEmpty(columnKey))
					{
						continue;
					}
				}

				sb.AppendFormat(COLUMN_DESCRIPTION_FORMAT,
					getOptionType(column.OptionEntityId),
					columnKey);
			}

			// Overwrites the whole key, so an empty grid stores an empty layout, and
			// SetupDefaultLayout then falls back to the built-in columns.
			iniFile.SetValue(
				OPTION_INI_SECTION_NAME,
				DEFAULT_LAYOUT_INI_PARAMETER_NAME,
				sb.ToString());
		}

		#endregion

		#endregion Archive Serialization and Deserialization

		#endregion Private Methods
	}
}
