/*
 * Drives a quoteboard of FX symbol rows. The constructor builds one supervisor and one
 * trading-state provider. The data source, trading-state source, order-size reset manager and
 * title provider are all built around those two shared objects. Control events arrive as row
 * indexes, which handlers map through _dataSource.SymbolIds to a SymbolId before calling the
 * supervisor. Handlers finish with synchronize() when rows or trading state change, and with
 * refresh() alone when only values change. Each symbol is first stored as not-started, then set to
 * a resolving state and handed to the resolver, whose SymbolResolved event stores the resolved
 * specification. Start must run before use and Release undoes its subscriptions, while Serialize
 * and Deserialize persist account, supervisor and row state behind a one-byte version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract;
using QUAREVIA.Trading.FxQuoteboard.ControllerContract.Preferences;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
using QUAREVIA.Trading.FxQuoteboard.Model;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Trading.FxQuoteboard.UIContract;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract;

namespace QUAREVIA.Trading.FxQuoteboard.Controller
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	/// <summary>
	/// Persisted state is held by the trading-state provider, the supervisor and the data source,
	/// which the serialization methods write and read in a fixed order.
	/// </summary>
	public sealed class FxQuoteboardController : IArchiveSerializable
	{
		/// <summary>
		/// Archive format version; 0 is the only version Deserialize accepts.
		/// </summary>
		private const int SERIALIZATION_VERSION = 0;

		private readonly IRefreshingManager _refreshingManager;

		private readonly IPortfolioManager _portfolioManager;

		private readonly ITradingStateProvider _tradingStateProvider;

		private readonly IEnablementManager _enablementManager;

		/// <summary>
		/// Assigned only in Start and released in Release, so Release expects Start to have run
		/// first.
		/// </summary>
		private IObserver<DateTime> _clientEnablementObserver;

		private readonly ITradingPreferencesProvider _tradingPreferencesProvider;

		private readonly IFxQuoteboardControl _fxQuoteboardControl;

		/// <summary>
		/// Holds the displayed row order as a list of SymbolIds; every row index coming from a
		/// control event is a position in this list.
		/// </summary>
		private readonly FxQuoteboardDataSource _dataSource;

		private readonly FxQuoteboardTradingStateSource _tradingStateSource;

		/// <summary>
		/// Shared by the data source, trading-state source, order-size reset manager and title
		/// provider, so changes made here show up in all of them after synchronize or refresh.
		/// </summary>
		private readonly IFxQuoteboardSupervisor _fxQuoteboardSupervisor;

		private readonly SymbolResolver _symbolResover;

		/// <summary>
		/// Tracks symbols whose order size the user changed (Register) and raises
		/// ResetOrderSizeToDefault for a SymbolId when a reset is due.
		/// </summary>
		private readonly OrderSizeResetManager _orderSizeResetManager;

		private readonly TitleProvider _titleProvider;

		private readonly SystemWidePreferencesConsumer _systemWidePreferences;

		private readonly IContractRootSettingsProvider _contractRootSettingsProvider;

		public event EventHandler<EventArgs> ShowPortfolioDialog;

		public event EventHandler<EventArgs> ShowTradingPreferencesDialog;

		public event EventHandler<DataEventArgs<TitleData>> TitleChanged;

		public event EventHandler<EventArgs> TradingAccountChanged;

		public event EventHandler<ControllerContract.SymbolResolvedEventArgs> SymbolResolved;

		public event EventHandler<EventArgs> CustomPriceChanged;

		public event EventHandler<EventArgs> FocusedRowChanged;

		/// <summary>
		/// Raised after edits that change persisted state: rows added, removed or inserted, symbols
		/// entered, portfolios opened or the account set.
		/// </summary>
		public event EventHandler<EventArgs> SerializationDataChanged;

		public event EventHandler<DataEventArgs<string>> SymbolAdded;

		/// <summary>
		/// Only stores and builds collaborators; nothing is subscribed until Start. The
		/// trading-state provider is created before the supervisor, and the supervisor before the
		/// objects that take it, because each constructor call receives the instances built just
		/// above it.
		/// </summary>
		public FxQuoteboardController(IRefreshingManager refreshingManager, IEnablementManager enablementManager, ICdpAdapter cdpAdapter, IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility, IOrderGraphics orderGraphics, ITradingStateProviderFactory tradingStateProviderFactory, IMarketDataProvider marketDataProvider, IPriceCalculatorFactory priceCalculatorFactory, IExpressionResolutionManager expressionResolutionManager, ITickSizeProvider tickSizeProvider, IContractRootSettingsProvider contractRootSettingsProvider, IPortfolioManager portfolioManager, ITradingContextManager tradingContextManager, IPreferenceManager preferenceManager, IAggregatingPositionProvider aggregatingPositionProvider, IFxQuoteboardControl fxQuoteboardControl)
		{
			_refreshingManager = refreshingManager;
			_enablementManager = enablementManager;
			_portfolioManager = portfolioManager;
			_tradingPreferencesProvider = ordPosTrkAdapter.TradingPreferencesProvider;
			_contractRootSettingsProvider = contractRootSettingsProvider;
			_fxQuoteboardControl = fxQuoteboardControl;
			// Created per controller from the factory; Release calls its Release, so this
			// controller owns it.
			_tradingStateProvider = tradingStateProviderFactory.Create(tradingContextManager);
			_fxQuoteboardSupervisor = new FxQuoteboardSupervisor(cdpAdapter, ordPosTrkAdapter, ordPosTrkUtility, _tradingStateProvider, marketDataProvider, tickSizeProvider, contractRootSettingsProvider, priceCalculatorFactory, aggregatingPositionProvider, orderGraphics);
			_symbolResover = new SymbolResolver(expressionResolutionManager);
			_orderSizeResetManager = new OrderSizeResetManager(_fxQuoteboardSupervisor, _tradingStateProvider, ordPosTrkAdapter.TradingPreferencesProvider);
			_systemWidePreferences = new SystemWidePreferencesConsumer(preferenceManager);
			_dataSource = new FxQuoteboardDataSource(_fxQuoteboardSupervisor, _systemWidePreferences);
			_tradingStateSource = new FxQuoteboardTradingStateSource(_tradingStateProvider, orderGraphics, _fxQuoteboardSupervisor, _dataSource);
			_titleProvider = new TitleProvider(_fxQuoteboardSupervisor, _dataSource, _tradingStateProvider);
		}

		/// <summary>
		/// Writes the version byte first, then the three parts in the order that
		/// deserializeVersion0 reads them back.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			Log.Info("[FxQuoteboardController.Serialize] Serialize version: {0}.", new object[1] { 0 });
			archive.WriteByte(0);
			serializeRecentVersion(archive);
			Log.Info("[FxQuoteboardController.Serialize] Finish.", Array.Empty<object>());
		}

		public void Deserialize(IBitReader archive)
		{
			// Any version byte other than 0 throws the exception built by ExceptionUtility before
			// any state is read.
			byte version = archive.ReadByte();
			Log.Info("[FxQuoteboardController.Deserialize] Deserialize version: {0}.", new object[1] { version });
			if (version == 0)
			{
				deserializeVersion0(archive);
			}
			else
			{
				throw ExceptionUtility.CreateAndLog("FxQuoteboardController", "Deserialize", "Not supported serialization version {0}.", new object[1] { version });
			}
			// Resets every restored symbol to not-started and resolves it again, so resolved data
			// is recomputed rather than trusted from the archive; this also ends in a synchronize.
			replaceAllSymbols();
			Log.Info("[FxQuoteboardController.Deserialize] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Subscribes every handler, then attaches the control to the data sources. Most calls in
		/// this file assume Start has already run.
		/// </summary>
		public void Start()
		{
			_refreshingManager.RefreshFinished += onRefreshingManagerRefreshFinished;
			_clientEnablementObserver = _enablementManager.SubscribeForClientEnablementsUpdate();
			_clientEnablementObserver.LastChanged += onClientEnablementObserverLastChanged;
			_clientEnablementObserver.StateChanged += onClientEnablementObserverStateChanged;
			_tradingStateProvider.ConnectionStatusChanged += onTradingConnectionStatusChanged;
			_tradingStateProvider.EnablementChanged += onTradingEnablementChanged;
			_tradingStateProvider.AccountChanged += onTradingAccountChanged;
			_tradingPreferencesProvider.TradingPreferencesChanged += onTradingPreferencesChanged;
			_orderSizeResetManager.ResetOrderSizeToDefault += onResetOrderSizeToDefault;
			_fxQuoteboardControl.RowAdditionRequested += onRowAdditionRequested;
			_fxQuoteboardControl.RowRemovalRequested += onRowRemovalRequested;
			_fxQuoteboardControl.SymbolEntered += onSymbolEntered;
			_fxQuoteboardControl.FocusedRowChanged += onFocusedRowChanged;
			_fxQuoteboardControl.PriceToMarketRequested += onPriceToMarketRequested;
			_fxQuoteboardControl.PriceIncreaseRequested += onPriceIncreaseRequested;
			_fxQuoteboardControl.PriceDecreaseRequested += onPriceDecreaseRequested;
			_fxQuoteboardControl.OrderSizeChangeRequested += onOrderSizeChangeRequested;
			_fxQuoteboardControl.OrderSizeResetRequested += onOrderSizeResetRequested;
			_fxQuoteboardControl.OrderPlacementRequested += onOrderPlacementRequested;
			_fxQuoteboardControl.OpenPortfolioDialogRequested += onOpenPortfolioDialogRequested;
			_fxQuoteboardControl.OpenTradingPreferencesDialogRequested += onOpenTradingPreferencesDialogRequested;
			_fxQuoteboardControl.CreateNewPortfolioRequested += onCreateNewPortfolioRequested;
			_fxQuoteboardControl.OpenPortfolioRequested += onOpenPortfolioRequested;
			_fxQuoteboardControl.InsertNewRowRequested += onInsertNewRowRequested;
			_symbolResover.SymbolResolved += onSymbolResolved;
			_symbolResover.SymbolRemoved += onSymbolRemoved;
			_titleProvider.TitleDataChanged += onTitleDataChanged;
			_fxQuoteboardControl.Attach(_dataSource, _tradingStateSource);
			// The Updated handler is attached only after this initial load, so any Updated raised
			// during LoadAndSubscribe does not reach onSystemWidePreferencesUpdated.
			_systemWidePreferences.LoadAndSubscribe(string.Empty);
			_systemWidePreferences.Updated += onSystemWidePreferencesUpdated;
			_contractRootSettingsProvider.ContractRootSettingsChanged += onContractRootSettingsChanged;
			Log.Info("[FxQuoteboardController.Start] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Mirrors Start. It also releases the objects this controller owns: the observer, the
		/// trading-state provider, the reset manager, the supervisor and the resolver.
		/// </summary>
		public void Release()
		{
			_refreshingManager.RefreshFinished -= onRefreshingManagerRefreshFinished;
			_clientEnablementObserver.LastChanged -= onClientEnablementObserverLastChanged;
			_clientEnablementObserver.StateChanged -= onClientEnablementObserverStateChanged;
			_clientEnablementObserver.Release();
			_tradingStateProvider.ConnectionStatusChanged -= onTradingConnectionStatusChanged;
			_tradingStateProvider.EnablementChanged -= onTradingEnablementChanged;
			_tradingStateProvider.AccountChanged -= onTradingAccountChanged;
			_tradingStateProvider.Release();
			_tradingPreferencesProvider.TradingPreferencesChanged -= onTradingPreferencesChanged;
			_orderSizeResetManager.ResetOrderSizeToDefault -= onResetOrderSizeToDefault;
			_orderSizeResetManager.Release();
			_fxQuoteboardSupervisor.Release();
			_fxQuoteboardControl.RowAdditionRequested -= onRowAdditionRequested;
			_fxQuoteboardControl.RowRemovalRequested -= onRowRemovalRequested;
			_fxQuoteboardControl.SymbolEntered -= onSymbolEntered;
			_fxQuoteboardControl.FocusedRowChanged -= onFocusedRowChanged;
			_fxQuoteboardControl.PriceToMarketRequested -= onPriceToMarketRequested;
			_fxQuoteboardControl.PriceIncreaseRequested -= onPriceIncreaseRequested;
			_fxQuoteboardControl.PriceDecreaseRequested -= onPriceDecreaseRequested;
			_fxQuoteboardControl.OrderSizeChangeRequested -= onOrderSizeChangeRequested;
			_fxQuoteboardControl.OrderSizeResetRequested -= onOrderSizeResetRequested;
			_fxQuoteboardControl.OrderPlacementRequested -= onOrderPlacementRequested;
			_fxQuoteboardControl.OpenPortfolioDialogRequested -= onOpenPortfolioDialogRequested;
			_fxQuoteboardControl.OpenTradingPreferencesDialogRequested -= onOpenTradingPreferencesDialogRequested;
			_fxQuoteboardControl.CreateNewPortfolioRequested -= onCreateNewPortfolioRequested;
			_fxQuoteboardControl.OpenPortfolioRequested -= onOpenPortfolioRequested;
			_fxQuoteboardControl.InsertNewRowRequested -= onInsertNewRowRequested;
			_symbolResover.SymbolResolved -= onSymbolResolved;
			_symbolResover.SymbolRemoved -= onSymbolRemoved;
			_symbolResover.Dispose();
			_titleProvider.TitleDataChanged -= onTitleDataChanged;
			_systemWidePreferences.Updated -= onSystemWidePreferencesUpdated;
			_systemWidePreferences.Unsubscribe();
			_contractRootSettingsProvider.ContractRootSettingsChanged -= onContractRootSettingsChanged;
			Log.Info("[FxQuoteboardController.Release] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Adds and shows the symbol without changing focus and without raising
		/// SerializationDataChanged, unlike AddSymbol.
		/// </summary>
		public void SetupDefaultView(string symbol, double? price)
		{
			addSymbol(symbol, price);
			synchronize();
		}

		/// <summary>
		/// After synchronize, focus moves to the last row, SymbolIds.Count - 1; for example, with
		/// three rows after the add, row 2 gets the focus.
		/// </summary>
		public void AddSymbol(string symbol, double? price = null)
		{
			addSymbol(symbol, price);
			synchronize();
			_fxQuoteboardControl.SetFocusedRow(_dataSource.SymbolIds.Count - 1);
			onSerializationDataChanged();
			Log.Info("[FxQuoteboardController.AddSymbol] Finish. Symbol: {0}.", new object[1] { symbol });
		}

		/// <summary>
		/// Null or empty symbols are ignored. Otherwise rows are scanned in order and the first one
		/// whose ProposedSymbol or FullSymbol equals the text wins; if none matches, the symbol is
		/// added as a new row.
		/// </summary>
		public void AddOrFocusSymbol(string symbol, double? price)
		{
			if (string.IsNullOrEmpty(symbol))
			{
				return;
			}
			int? rowIndex = null;
			for (int i = 0; i < _dataSource.SymbolIds.Count; i++)
			{
				SymbolSpecification symbolSpecification = _fxQuoteboardSupervisor.GetSymbolSpecification(_dataSource.SymbolIds[i]);
				if (symbolSpecification.ProposedSymbol == symbol || symbolSpecification.FullSymbol == symbol)
				{
					rowIndex = i;
					break;
				}
			}
			if (!rowIndex.HasValue)
			{
				AddSymbol(symbol, price);
				return;
			}
			// Focus must move first, because setCustomPrice applies the price to whichever row is
			// focused.
			_fxQuoteboardControl.SetFocusedRow(rowIndex.Value);
			// Without a price, an existing row keeps its current price and only the focus changes.
			if (price.HasValue)
			{
				setCustomPrice(price.Value);
			}
		}

		/// <summary>
		/// The account is part of the persisted trading-state provider, so SerializationDataChanged
		/// is raised.
		/// </summary>
		public void SetTradingAccountId(AccountId accountId)
		{
			_tradingStateProvider.SetAccountId(accountId);
			onSerializationDataChanged();
			Log.Info("[FxQuoteboardController.SetTradingAccountId] Finish. AccountId: {0}.", new object[1] { accountId });
		}

		public AccountId GetTradingAccountId()
		{
			return _tradingStateProvider.AccountData.AccountId;
		}

		/// <summary>
		/// Reads the focused row's ask price output. It returns null when no row is focused, when
		/// the row has no output or value, or when the price is a market price rather than a custom
		/// one.
		/// </summary>
		public double? GetCustomPrice()
		{
			int? focusedRowIndex = _fxQuoteboardControl.GetFocusedRowIndex();
			if (!focusedRowIndex.HasValue)
			{
				return null;
			}
			SymbolId symbolId = _dataSource.SymbolIds[focusedRowIndex.Value];
			IFxQuoteboardOutput<PriceData> askPriceOutput = _fxQuoteboardSupervisor.GetAskPriceOutput(symbolId);
			if (askPriceOutput == null)
			{
				return null;
			}
			PriceData value = askPriceOutput.GetValue();
			if (value == null || !value.IsPriceCustom)
			{
				return null;
			}
			return value.Price;
		}

		/// <summary>
		/// Returns string.Empty, never null, when there is no focused row, no specification or no
		/// proposed symbol.
		/// </summary>
		public string GetFocusedSymbol()
		{
			int? focusedRowIndex = _fxQuoteboardControl.GetFocusedRowIndex();
			if (!focusedRowIndex.HasValue)
			{
				return string.Empty;
			}
			SymbolId symbolId = _dataSource.SymbolIds[focusedRowIndex.Value];
			SymbolSpecification symbolSpecification = _fxQuoteboardSupervisor.GetSymbolSpecification(symbolId);
			if (symbolSpecification == null || string.IsNullOrEmpty(symbolSpecification.ProposedSymbol))
			{
				return string.Empty;
			}
			return symbolSpecification.ProposedSymbol;
		}

		public void StartSymbolEditing()
		{
			_fxQuoteboardControl.StartSymbolEditing();
		}

		/// <summary>
		/// Converts the display choice for the supervisor, passes it to the data source and
		/// control, and then synchronizes so all rows pick it up.
		/// </summary>
		public void SetPreferences(SymbolDisplay symbolDisplay, NetChangeDisplay netChangeDisplay, CardSize cardSize, bool isSelectionBeforeTradingRequired)
		{
			NetChangeValueType netChangeValueType = convert(netChangeDisplay);
			_fxQuoteboardSupervisor.UpdateNetChangeValueType(netChangeValueType);
			_dataSource.SetPreferences(netChangeDisplay);
			_fxQuoteboardControl.SetPreferences(symbolDisplay, cardSize, isSelectionBeforeTradingRequired);
			synchronize();
		}

		/// <summary>
		/// Structural update: the data source first, then the trading-state source (built on the
		/// data source), then the control, and finally a value refresh.
		/// </summary>
		private void synchronize()
		{
			_dataSource.Synchronize();
			_tradingStateSource.Synchronize();
			_fxQuoteboardControl.Synchronize();
			refresh();
		}

		/// <summary>
		/// Value-only update of the data source, the control and the title; unlike synchronize, it
		/// leaves the row structure alone.
		/// </summary>
		private void refresh()
		{
			_dataSource.Refresh();
			_fxQuoteboardControl.Refresh();
			_titleProvider.Refresh();
		}

		/// <summary>
		/// Unknown display values are logged and fall back to NetChange.
		/// </summary>
		private static NetChangeValueType convert(NetChangeDisplay netChangeDisplay)
		{
			switch (netChangeDisplay)
			{
			case NetChangeDisplay.NetChange:
				return NetChangeValueType.NetChange;
			case NetChangeDisplay.NetChangePercent:
				return NetChangeValueType.NetChangePercent;
			default:
				Log.Error("FxQuoteboardController.convert] Invalid net change display value: {0}", new object[1] { netChangeDisplay });
				return NetChangeValueType.NetChange;
			}
		}

		private void onRefreshingManagerRefreshFinished(object sender, EventArgs e)
		{
			refresh();
		}

		/// <summary>
		/// The supervisor and the reset manager see the new status before the control and before
		/// synchronize rebuilds the rows.
		/// </summary>
		private void onTradingConnectionStatusChanged(object sender, DataEventArgs<AccountConnectionStatus> e)
		{
			Log.Info("[FxQuoteboardController.onTradingConnectionStatusChanged] Start. AccountConnectionStatus: {0}.", new object[1] { e.Data });
			_fxQuoteboardSupervisor.OnTradingConnectionStatusChanged();
			_orderSizeResetManager.OnTradingConnectionStatusChanged();
			_fxQuoteboardControl.OnTradingAllowanceChanged();
			synchronize();
			Log.Info("[FxQuoteboardController.onTradingConnectionStatusChanged] Finish.", Array.Empty<object>());
		}

		private void onTradingEnablementChanged(object sender, DataEventArgs<bool> e)
		{
			Log.Info("[FxQuoteboardController.onTradingEnablementChanged] Start. IsEnablementReceived: {0}.", new object[1] { e.Data });
			_fxQuoteboardSupervisor.OnTradingEnablementChanged();
			_orderSizeResetManager.OnTradingEnablementChanged();
			_fxQuoteboardControl.OnTradingEnablementChanged();
			_fxQuoteboardControl.OnTradingAllowanceChanged();
			synchronize();
			Log.Info("[FxQuoteboardController.onTradingEnablementChanged] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// TradingAccountChanged is raised only after synchronize, so listeners see rows that
		/// already reflect the new account.
		/// </summary>
		private void onTradingAccountChanged(object sender, DataEventArgs<AccountData> e)
		{
			Log.Info("[FxQuoteboardController.onTradingAccountChanged] Start. AccountId: {0}.", new object[1] { e.Data.AccountId });
			_fxQuoteboardSupervisor.OnTradingAccountChanged();
			_orderSizeResetManager.OnTradingAccountChanged();
			_fxQuoteboardControl.OnTradingAccountChanged();
			_fxQuoteboardControl.OnTradingAllowanceChanged();
			synchronize();
			EventsHelper.InvokeEventHandler(this.TradingAccountChanged, this, EventArgs.Empty);
			Log.Info("[FxQuoteboardController.onTradingAccountChanged] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Preferences change values, not structure, so only a refresh follows.
		/// </summary>
		private void onTradingPreferencesChanged(object sender, EventArgs e)
		{
			Log.Info("[FxQuoteboardController.onTradingPreferencesChanged] Start.", Array.Empty<object>());
			_fxQuoteboardSupervisor.OnTradingPreferencesChanged();
			_orderSizeResetManager.OnTradingPreferencesChanged();
			_fxQuoteboardControl.OnTradingPreferencesChanged();
			refresh();
			Log.Info("[FxQuoteboardController.onTradingPreferencesChanged] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Raised by the reset manager for one SymbolId.
		/// </summary>
		private void onResetOrderSizeToDefault(object sender, DataEventArgs<SymbolId> e)
		{
			_fxQuoteboardSupervisor.ResetOrderSizeToDefault(e.Data);
			refresh();
		}

		/// <summary>
		/// Adds an empty row; resolveSymbol returns early on an empty symbol, so the row stays in
		/// the not-started state.
		/// </summary>
		private void onRowAdditionRequested(object sender, EventArgs e)
		{
			addSymbol(string.Empty, null);
			synchronize();
			onSerializationDataChanged();
		}

		/// <summary>
		/// The symbol is unregistered from the reset manager before the supervisor drops it, so no
		/// reset can be requested for a removed SymbolId.
		/// </summary>
		private void onRowRemovalRequested(object sender, DataEventArgs<int> e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.Data];
			_orderSizeResetManager.Unregister(symbolId);
			_fxQuoteboardSupervisor.RemoveSymbol(symbolId);
			synchronize();
			onSerializationDataChanged();
		}

		/// <summary>
		/// Reuses the row's existing SymbolId, so the row keeps its position while its
		/// specification is replaced and resolved again. SymbolAdded is raised before synchronize.
		/// </summary>
		private void onSymbolEntered(object sender, SymbolEnteredEventArgs e)
		{
			Log.Info("[FxQuoteboardController.onSymbolEntered] Start. Symbol: {0}.", new object[1] { e.Symbol });
			_orderSizeResetManager.Unregister(_dataSource.SymbolIds[e.DataSourceRowIndex]);
			replaceSymbol(_dataSource.SymbolIds[e.DataSourceRowIndex], e.Symbol);
			EventsHelper.InvokeEventHandler(this.SymbolAdded, this, new DataEventArgs<string>(e.Symbol));
			synchronize();
			onSerializationDataChanged();
			Log.Info("[FxQuoteboardController.onSymbolEntered] Finish.", Array.Empty<object>());
		}

		private void onFocusedRowChanged(object sender, EventArgs eventArgs)
		{
			EventsHelper.InvokeEventHandler(this.FocusedRowChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// CustomPriceChanged is raised after refresh, and the price handlers below follow the same
		/// order.
		/// </summary>
		private void onPriceToMarketRequested(object sender, DataEventArgs<int> e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.Data];
			_fxQuoteboardSupervisor.SwitchToMarketPrice(symbolId);
			refresh();
			EventsHelper.InvokeEventHandler(this.CustomPriceChanged, this, EventArgs.Empty);
		}

		private void onPriceIncreaseRequested(object sender, DataEventArgs<int> e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.Data];
			_fxQuoteboardSupervisor.IncreaseCustomPriceDistance(symbolId);
			refresh();
			EventsHelper.InvokeEventHandler(this.CustomPriceChanged, this, EventArgs.Empty);
		}

		private void onPriceDecreaseRequested(object sender, DataEventArgs<int> e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.Data];
			_fxQuoteboardSupervisor.DecreaseCustomPriceDistance(symbolId);
			refresh();
			EventsHelper.InvokeEventHandler(this.CustomPriceChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Registering the symbol lets the reset manager later request a reset of this user-set
		/// size through ResetOrderSizeToDefault.
		/// </summary>
		private void onOrderSizeChangeRequested(object sender, OrderSizeChangeRequestedEventArgs e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.DataSourceRowIndex];
			_fxQuoteboardSupervisor.SetOrderSize(symbolId, e.OrderSize, e.IcebergVisibleOrderSize);
			_orderSizeResetManager.Register(symbolId);
			refresh();
		}

		private void onOrderSizeResetRequested(object sender, DataEventArgs<int> e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.Data];
			_fxQuoteboardSupervisor.ResetOrderSizeToDefault(symbolId);
			refresh();
		}

		/// <summary>
		/// If a connection can still be established, the request only connects and returns without
		/// placing an order. Once connected, the order is placed, the row returns to market price
		/// and the size may be reset. OrdPosTrkException is logged.
		/// </summary>
		private void onOrderPlacementRequested(object sender, OrderPlacementRequestedEventArgs e)
		{
			SymbolId symbolId = _dataSource.SymbolIds[e.DataSourceRowIndex];
			Log.Info("[FxQuoteboardControl.onOrderPlacementRequested] Start. SymbolId: {0}. OrderSide: {1}. Action: {2}.", new object[3] { symbolId, e.OrderSide, e.Action });
			try
			{
				if (_tradingStateProvider.CanEstablishConnection)
				{
					_tradingStateProvider.Connect();
					return;
				}
				_fxQuoteboardSupervisor.PlaceOrder(symbolId, e.OrderSide, e.Action);
				_fxQuoteboardSupervisor.SwitchToMarketPrice(symbolId);
				// Reads the per-contract and per-account preference; getTradingPreferences throws
				// if the specification or the preferences are null.
				if (getTradingPreferences(symbolId).ResetOrderSizeOnOrderPlace)
				{
					_fxQuoteboardSupervisor.ResetOrderSizeToDefault(symbolId);
				}
				refresh();
			}
			catch (OrdPosTrkException exception)
			{
				Log.Error(exception, "[FxQuoteboardController.onOrderPlacementRequested] Failed to get trading preferences. SymbolId: {0}.", new object[1] { symbolId });
			}
			catch (FxQuoteboardException)
			{
			}
		}

		/// <summary>
		/// An empty symbol leaves whatever specification the caller stored. Otherwise the row
		/// enters the resolving state carrying proposedPrice, so onSymbolResolved can apply that
		/// price once resolution finishes.
		/// </summary>
		private void resolveSymbol(SymbolId symbolId, string proposedSymbol, double? proposedPrice)
		{
			Log.Info("[FxQuoteboardController.resolveSymbol] Start. ProposedSymbol: {0}.", new object[1] { proposedSymbol });
			if (string.IsNullOrEmpty(proposedSymbol))
			{
				return;
			}
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateInResolvingState(proposedSymbol, proposedPrice);
			_fxQuoteboardSupervisor.ReplaceSymbol(symbolId, symbolSpecification);
			_symbolResover.Resolve(symbolId, proposedSymbol);
			Log.Info("[FxQuoteboardController.resolveSymbol] Finish.", Array.Empty<object>());
		}

		/// <summary>
		/// Ignores results for SymbolIds the supervisor no longer holds, for example a row removed
		/// before its resolution arrived.
		/// </summary>
		private void onSymbolResolved(object sender, SymbolResolvedEventArgs e)
		{
			if (!_fxQuoteboardSupervisor.GetSymbolIds().Contains(e.SymbolId))
			{
				Log.Warn("[FxQuoteboardController.onSymbolResolved] Unexpected symbol resolution. SymbolId: {0}", new object[1] { e.SymbolId });
				return;
			}
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateInResolvedState(e.ResolvedExpressionData);
			SymbolSpecification symbolSpecification2 = _fxQuoteboardSupervisor.GetSymbolSpecification(e.SymbolId);
			// When the resolved specification equals the current one, nothing is replaced and
			// neither synchronize nor SymbolResolved runs.
			if (!symbolSpecification2.Equals(symbolSpecification))
			{
				Log.Info("[FxQuoteboardController.onSymbolResolved] Old full symbol: {0}, new full symbol: {1}.", new object[2] { symbolSpecification2.FullSymbol, symbolSpecification.FullSymbol });
				_fxQuoteboardSupervisor.ReplaceSymbol(e.SymbolId, symbolSpecification);
				// ProposedPrice comes from the previous (resolving) specification. The allowance
				// check runs after ReplaceSymbol, so it sees the resolved specification.
				if (_fxQuoteboardSupervisor.IsTradingAllowed(e.SymbolId) && symbolSpecification2.ProposedPrice.HasValue)
				{
					_fxQuoteboardSupervisor.SetCustomPrice(e.SymbolId, symbolSpecification2.ProposedPrice.Value);
				}
				synchronize();
				ControllerContract.SymbolResolvedEventArgs e2 = new ControllerContract.SymbolResolvedEventArgs(symbolSpecification.ProposedSymbol, symbolSpecification.ResolutionState);
				EventsHelper.InvokeEventHandler(this.SymbolResolved, this, e2);
			}
			Log.Info("[FxQuoteboardController.onSymbolResolved] Finish. SymbolId: {0}.", new object[1] { e.SymbolId });
		}

		/// <summary>
		/// When the resolver drops a symbol, the row keeps its SymbolId and resolution restarts
		/// from the same proposed symbol, without a price.
		/// </summary>
		private void onSymbolRemoved(object sender, DataEventArgs<SymbolId> e)
		{
			SymbolId data = e.Data;
			SymbolSpecification symbolSpecification = _fxQuoteboardSupervisor.GetSymbolSpecification(data);
			if (symbolSpecification == null)
			{
				Log.Error("[FxQuoteboardController.onSymbolRemoved] Unexpected symbol removal. SymbolId: {0}.", new object[1] { data });
				return;
			}
			_orderSizeResetManager.Unregister(data);
			replaceSymbol(data, symbolSpecification.ProposedSymbol);
			synchronize();
		}

		/// <summary>
		/// Collects proposed symbols in row order and skips rows with no specification or an empty
		/// symbol.
		/// </summary>
		private void onCreateNewPortfolioRequested(object sender, EventArgs e)
		{
			IList<SymbolId> symbolIds = _dataSource.SymbolIds;
			List<string> list = new List<string>();
			foreach (SymbolId item in symbolIds)
			{
				SymbolSpecification symbolSpecification = _fxQuoteboardSupervisor.GetSymbolSpecification(item);
				if (symbolSpecification != null && !string.IsNullOrEmpty(symbolSpecification.ProposedSymbol))
				{
					list.Add(symbolSpecification.ProposedSymbol);
				}
			}
			_portfolioManager.CreatePortfolioInPortfolioEditor(list);
		}

		/// <summary>
		/// Each portfolio symbol is added and appended to the data source. SymbolAdded is raised
		/// once with the last symbol, and SerializationDataChanged only if there were symbols. For
		/// example, opening a two-symbol portfolio on three rows gives five rows with focus on row
		/// 4.
		/// </summary>
		private void onOpenPortfolioRequested(object sender, DataEventArgs<string> e)
		{
			if (string.IsNullOrEmpty(e.Data))
			{
				return;
			}
			IList<string> portfolioSymbols = _portfolioManager.GetPortfolioSymbols(e.Data);
			foreach (string item in portfolioSymbols)
			{
				SymbolId symbolId = addSymbol(item, null);
				_dataSource.Add(symbolId);
			}
			if (portfolioSymbols.Count > 0)
			{
				EventsHelper.InvokeEventHandler(this.SymbolAdded, this, new DataEventArgs<string>(portfolioSymbols[portfolioSymbols.Count - 1]));
				onSerializationDataChanged();
			}
			synchronize();
			_fxQuoteboardControl.SetFocusedRow(_dataSource.SymbolIds.Count - 1);
		}

		private void onOpenPortfolioDialogRequested(object sender, EventArgs e)
		{
			EventsHelper.InvokeEventHandler(this.ShowPortfolioDialog, this, EventArgs.Empty);
		}

		private void onOpenTradingPreferencesDialogRequested(object sender, EventArgs e)
		{
			EventsHelper.InvokeEventHandler(this.ShowTradingPreferencesDialog, this, EventArgs.Empty);
		}

		/// <summary>
		/// Valid indexes are 0 to Count - 1, and the new row goes after the given one. For example,
		/// with Count 3 and index 2 it is inserted at position 3, while index 3 is rejected.
		/// </summary>
		private void onInsertNewRowRequested(object sender, DataEventArgs<int> e)
		{
			if (e.Data < 0 || e.Data >= _dataSource.SymbolIds.Count)
			{
				Log.Error("[FxQuoteboardController.onInsertNewRowRequested] invalid row index to insert.", Array.Empty<object>());
				return;
			}
			// The inserted row has no symbol and is not resolved.
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateInNotStartedState();
			SymbolId symbolId = _fxQuoteboardSupervisor.AddSymbol(symbolSpecification);
			_dataSource.Insert(symbolId, e.Data + 1);
			synchronize();
			onSerializationDataChanged();
		}

		private void onTitleDataChanged(object sender, DataEventArgs<TitleData> e)
		{
			EventsHelper.InvokeEventHandler(this.TitleChanged, this, e);
		}

		private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
		{
			_dataSource.OnSystemWidePreferencesUpdated();
		}

		/// <summary>
		/// Only logs; it needs no instance state, hence static.
		/// </summary>
		private static void onClientEnablementObserverStateChanged(object sender, DataEventArgs<ObserverState> e)
		{
			Log.Info("[FxQuoteboardController.onClientEnablementObserverStateChanged] Client enablements observer status changed to {0}.", new object[1] { e.Data.Status });
		}

		/// <summary>
		/// Any change in client enablements triggers resolution of every symbol again.
		/// </summary>
		private void onClientEnablementObserverLastChanged(object sender, DataEventArgs<DateTime> e)
		{
			Log.Info("[FxQuoteboardController.onClientEnablementObserverLastChanged] Client enablements change time: {0}.", new object[1] { e.Data });
			replaceAllSymbols();
		}

		private void onSerializationDataChanged()
		{
			EventsHelper.InvokeEventHandler(this.SerializationDataChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Adds the symbol only to the supervisor and starts resolving it; callers decide how the
		/// row reaches the data source.
		/// </summary>
		private SymbolId addSymbol(string symbol, double? price)
		{
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateInNotStartedState(symbol);
			SymbolId symbolId = _fxQuoteboardSupervisor.AddSymbol(symbolSpecification);
			resolveSymbol(symbolId, symbol, price);
			return symbolId;
		}

		private void replaceAllSymbols()
		{
			// Iterates over a copy of the supervisor's ids, so the ReplaceSymbol calls made in the
			// loop cannot disturb the enumeration.
			foreach (SymbolId item in new List<SymbolId>(_fxQuoteboardSupervisor.GetSymbolIds()))
			{
				string proposedSymbol = _fxQuoteboardSupervisor.GetSymbolSpecification(item).ProposedSymbol;
				replaceSymbol(item, proposedSymbol);
			}
			synchronize();
		}

		/// <summary>
		/// Resets the row to not-started with no price, then starts resolution again for the same
		/// SymbolId.
		/// </summary>
		private void replaceSymbol(SymbolId symbolId, string symbol)
		{
			SymbolSpecification symbolSpecification = SymbolSpecification.CreateInNotStartedState(symbol);
			_fxQuoteboardSupervisor.ReplaceSymbol(symbolId, symbolSpecification);
			resolveSymbol(symbolId, symbolSpecification.ProposedSymbol, null);
		}

		/// <summary>
		/// Does nothing when no row is focused or trading is not allowed for the focused symbol.
		/// </summary>
		private void setCustomPrice(double customPrice)
		{
			int? focusedRowIndex = _fxQuoteboardControl.GetFocusedRowIndex();
			if (!focusedRowIndex.HasValue || !_fxQuoteboardSupervisor.IsTradingAllowed(_dataSource.SymbolIds[focusedRowIndex.Value]))
			{
				return;
			}
			_fxQuoteboardSupervisor.SetCustomPrice(_dataSource.SymbolIds[focusedRowIndex.Value], customPrice);
			refresh();
			EventsHelper.InvokeEventHandler(this.CustomPriceChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Looks up preferences by the specification's TradingPreferenceSymbol and the current
		/// account.
		/// </summary>
		private IContractAccountTradingPreferences getTradingPreferences(SymbolId symbolId)
		{
			SymbolSpecification symbolSpecification = _fxQuoteboardSupervisor.GetSymbolSpecification(symbolId);
			ExceptionUtility.VerifyNotNull(symbolSpecification, "symbolSpecification");
			return ExceptionUtility.EnsureNotNull(_tradingPreferencesProvider.GetContractAccountTradingPreferences(symbolSpecification.TradingPreferenceSymbol, _tradingStateProvider.AccountData.AccountId), "preferences");
		}

		/// <summary>
		/// Only the supervisor is told; no refresh follows here.
		/// </summary>
		private void onContractRootSettingsChanged(object sender, EventArgs e)
		{
			_fxQuoteboardSupervisor.OnContractRootSettingsChanged();
		}

		/// <summary>
		/// The write order of these three parts must match deserializeVersion0.
		/// </summary>
		private void serializeRecentVersion(IBitWriter archive)
		{
			SerializationUtils.Serialize(archive, _tradingStateProvider);
			SerializationUtils.Serialize(archive, _fxQuoteboardSupervisor);
			SerializationUtils.Serialize(archive, _dataSource);
		}

		private void deserializeVersion0(IBitReader archive)
		{
			SerializationUtils.Deserialize(archive, _tradingStateProvider);
			SerializationUtils.Deserialize(archive, _fxQuoteboardSupervisor);
			SerializationUtils.Deserialize(archive, _dataSource);
		}
	}
}
