// Test doubles of what the host hands the FX quoteboard (024/029/105/CDP interfaces; the buy/sell
// buttons are the host stand-in's), and the board built from them as 134's FxQuoteboardAx builds it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Moq;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Domain.Data.Observers;
using QUAREVIA.Framework.Test.Mocks.PreferenceManager;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Framework.Service.CdpClientContract.TickSizeInfo;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.TradingContextManagerContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.AggregatingPositionProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.ContractRootSettingsProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.MarketDataProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.PriceProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TickSizeProvider;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Trading.FxQuoteboard.Controller;
using QUAREVIA.Trading.FxQuoteboard.UI;
using QUAREVIA.HostStandIn;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.OrderSizePanel;
using PriceDisplaySpecification = QUAREVIA.Framework.Service.PriceFormattingContract.PriceDisplaySpecification;
using PriceScale = QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale;

namespace Trading.Tests
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>Resolves what the board asks for when the test says so, as the host does later.</summary>
    internal sealed class FakeExpressionResolutionManager
    {
        /// <summary>
        /// Request text keyed by the id that PlaceRequest returned; each entry stays here until
        /// ResolvePending answers it.
        /// </summary>
        private readonly Dictionary<uint, string> _pending = new Dictionary<uint, string>();
        /// <summary>
        /// Ids start at 1 and count up. The first PlaceRequest("EURUSD") stores [1]="EURUSD" and
        /// returns 1, and the next request gets 2.
        /// </summary>
        private uint _nextId = 1;

        /// <summary>
        /// The controller receives Mock.Object, and ExpressionResolved is raised through this same
        /// mock so the controller's handlers see it.
        /// </summary>
        public readonly Mock<IExpressionResolutionManager> Mock = new Mock<IExpressionResolutionManager>();

        public FakeExpressionResolutionManager()
        {
            Mock.Setup(m => m.PlaceRequest(It.IsAny<string>())).Returns((string s) => { _pending[_nextId] = s; return _nextId++; });
        }

        /// <summary>Answers every pending request: a known symbol resolves to itself, others don't.</summary>
        public void ResolvePending(ICollection<string> known)
        {
            // Iterates over a snapshot, so entries can be removed inside the loop. A request
            // placed by a handler during the loop stays pending until the next call.
            foreach (var request in _pending.ToList())
            {
                _pending.Remove(request.Key);
                var data = new Mock<IResolvedExpressionData>();
                // Matching is exact, using the comparer of the collection the test passes.
                bool isKnown = known.Contains(request.Value);
                data.SetupGet(d => d.ProposedExpression).Returns(request.Value);
                // Known symbols come back as currencies; any other symbol comes back as Unknown,
                // with the same text in every symbol field.
                data.SetupGet(d => d.ExpressionType).Returns(isKnown ? ExpressionDataType.Currency : ExpressionDataType.Unknown);
                data.SetupGet(d => d.InstrumentFullSymbol).Returns(request.Value);
                data.SetupGet(d => d.LaunchSymbol).Returns(request.Value);
                data.SetupGet(d => d.ShortDescription).Returns(request.Value);
                data.SetupGet(d => d.Description).Returns(request.Value + " spot");
                data.SetupGet(d => d.PreferenceSymbol).Returns(request.Value);
                data.SetupGet(d => d.ContractRootSymbol).Returns(request.Value);
                data.SetupGet(d => d.EodDelayMinutes).Returns(-1);
                // The answer carries the request's id, so the board can match it to the id
                // PlaceRequest gave it.
                Mock.Raise(m => m.ExpressionResolved += null, new ResolvedExpressionArgs(request.Key, data.Object));
            }
        }
    }

    /// <summary>Label feed answering each subscription at once with the values of its labels.</summary>
    internal sealed class FakeLabelProvider : ILabelProvider
    {
        /// <summary>
        /// Maps symbol, then label, to a value. These values are read only when a subscription is
        /// made, so they must be set before the board subscribes to that symbol.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, double?>> Values = new Dictionary<string, Dictionary<string, double?>>();

        /// <summary>
        /// Builds one slot per requested label, in order. For example, Values["EURUSD"]={"Bid":1.1}
        /// with labels Bid and Ask gives [1.1, null]; a missing symbol gives nulls throughout. The
        /// row is mapped once and returned with an Ok state. The scale and parameters are ignored.
        /// </summary>
        public IObserver<TData> Subscribe<TData>(string legacySymbol, IList<string> labels, PriceScale priceScale, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            Dictionary<string, double?> values;
            Values.TryGetValue(legacySymbol, out values);
            var row = new FakeDataRow(labels.Select(l => values != null && values.ContainsKey(l) ? values[l] : null).ToArray());
            return new ConstantObserver<TData>(dataMapper.Create(row), new ObserverState(ObserverStatus.Ok, string.Empty));
        }

        /// <summary>
        /// This overload never delivers data; its observer stays Pending.
        /// </summary>
        public IObserver<TData> Subscribe<TData>(string legacySymbol, IList<LabelSubscriptionData> labels, IDataMapper<TData> dataMapper, LabelSubscriptionParameters parameters)
        {
            return new ConstantObserver<TData>(new ObserverState(ObserverStatus.Pending, string.Empty));
        }
    }

    /// <summary>
    /// Serves the label values by index and always reports itself as completed.
    /// </summary>
    internal sealed class FakeDataRow : IDataRow
    {
        private readonly double?[] _values;
        public FakeDataRow(double?[] values) { _values = values; }
        public bool IsCompleted => true;
        public int Length => _values.Length;
        public object this[int index] => _values[index];
        public double? AsNullableDouble(int index) => _values[index];
        /// <summary>
        /// The nullable casts keep null as null. The integral ones drop the fraction, so 1.7
        /// becomes 1.
        /// </summary>
        public decimal? AsNullableDecimal(int index) => (decimal?)_values[index];
        public int? AsNullableInt32(int index) => (int?)_values[index];
        public uint? AsNullableUInt32(int index) => (uint?)_values[index];
        public short? AsNullableInt16(int index) => (short?)_values[index];
        public long? AsNullableInt64(int index) => (long?)_values[index];
        public ulong? AsNullableUInt64(int index) => (ulong?)_values[index];
        /// <summary>
        /// Date and time accessors have no source here, so they always return null,
        /// DateTime.MinValue or TimeSpan.Zero.
        /// </summary>
        public DateTime? AsNullableUtcTime(int index) => null;
        public DateTime? AsNullableDate(int index) => null;
        public DateTime? AsNullableUtcDateTime(int index) => null;
        public TimeSpan? AsNullableTimeSpan(int index) => null;
        /// <summary>
        /// The non-nullable accessors read a missing value as 0.
        /// </summary>
        public byte AsByte(int index) => (byte)(_values[index] ?? 0);
        public short AsInt16(int index) => (short)(_values[index] ?? 0);
        public int AsInt32(int index) => (int)(_values[index] ?? 0);
        public long AsInt64(int index) => (long)(_values[index] ?? 0);
        public double AsDouble(int index) => _values[index] ?? 0;
        public decimal AsDecimal(int index) => (decimal)(_values[index] ?? 0);
        public DateTime AsUtcDateTime(int index) => DateTime.MinValue;
        public TimeSpan AsTimeSpan(int index) => TimeSpan.Zero;
        /// <summary>
        /// A missing value boxes to null, which Convert.ToString turns into an empty string; other
        /// values are formatted with the current culture.
        /// </summary>
        public string AsString(int index) => Convert.ToString(_values[index]);
        /// <summary>
        /// True for any nonzero value; false for zero or a missing value.
        /// </summary>
        public bool AsBool(int index) => (_values[index] ?? 0) != 0;
    }

    /// <summary>The host stand-in's button factory, keeping the buttons it creates.</summary>
    internal sealed class HostButtons : IBuySellButtonFactory
    {
        private readonly HostBuySellButtonFactory _factory = new HostBuySellButtonFactory();

        /// <summary>
        /// Holds every button in creation order, so tests can reach the buttons the board made.
        /// </summary>
        public readonly List<HostBuySellButton> Buttons = new List<HostBuySellButton>();

        public IBuySellButton CreateBuySellButton(IntPtr parentHandle, ButtonType type, int fontSize, int cornerRadius)
        {
            // The cast assumes the wrapped factory returns its own button type; any other type
            // would throw InvalidCastException here.
            var button = (HostBuySellButton)_factory.CreateBuySellButton(parentHandle, type, fontSize, cornerRadius);
            Buttons.Add(button);
            return button;
        }

        /// <summary>
        /// Order size panels are passed through and are not recorded.
        /// </summary>
        public IOrderSizePanel CreateOrderSizePanel(IntPtr parentHandle, int buySellButtonWidth, int fontSize)
        {
            return _factory.CreateOrderSizePanel(parentHandle, buySellButtonWidth, fontSize);
        }
    }

    /// <summary>
    /// The FX quoteboard control and controller, built from test doubles as FxQuoteboardAx builds
    /// them from its components; 024's price calculator factory is the real one.
    /// </summary>
    internal sealed class FxQuoteboardBoard : IDisposable
    {
        /// <summary>
        /// Component configuration that registers only the price calculator factory, so it is the
        /// one real component the board gets.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"PriceCalculatorFactory\" type=\"QUAREVIA.Market.Service.TradingComponents.PriceProvider.PriceCalculatorFactory, QUAREVIA.Market.Service.TradingComponents\" />" +
            "</configuration>";

        /// <summary>
        /// Started in the constructor and shut down in Dispose.
        /// </summary>
        private readonly ComponentManager _manager;

        public readonly FakeExpressionResolutionManager Resolver = new FakeExpressionResolutionManager();
        public readonly FakeLabelProvider Labels = new FakeLabelProvider();
        public readonly HostButtons Buttons = new HostButtons();
        /// <summary>
        /// Read when the board subscribes to a symbol; a symbol with no entry gets
        /// MarketData.Empty.
        /// </summary>
        public readonly Dictionary<string, MarketData> Quotes = new Dictionary<string, MarketData>();
        /// <summary>
        /// DefaultValue.Mock makes members without a setup return mocks instead of null, and the
        /// same applies to the other mocks built this way.
        /// </summary>
        public readonly Mock<IOrderManagementProvider> Orders = new Mock<IOrderManagementProvider> { DefaultValue = DefaultValue.Mock };
        public readonly Mock<ITradingStateProvider> TradingState = new Mock<ITradingStateProvider> { DefaultValue = DefaultValue.Mock };

        public FxQuoteboardBoard()
        {
            _manager = new ComponentManager(Configuration, null, null);
            // Startup has to run before GetInstance hands out the price calculator factory below.
            _manager.Startup();

            var cdp = new Mock<ICdpAdapter> { DefaultValue = DefaultValue.Mock };
            // Labels are routed to the fake provider so tests can fill in the label values.
            cdp.SetupGet(c => c.LabelProvider).Returns(Labels);
            var scale = new Mock<IScaleProvider>();
            // Each scale subscription gets a new observer that is already Ok.
            scale.Setup(s => s.Subscribe(It.IsAny<string>(), It.IsAny<DataUpdateMode>()))
                .Returns(() => new ConstantObserver<ScaleData>(new ScaleData(-4, new PriceDisplaySpecification(), false), new ObserverState(ObserverStatus.Ok, string.Empty)));
            cdp.SetupGet(c => c.ScaleProvider).Returns(scale.Object);

            var marketData = new Mock<IMarketDataProvider>();
            // Looks up the quote at subscribe time, so later changes to Quotes do not reach an
            // existing subscription.
            marketData.Setup(m => m.Subscribe(It.IsAny<string>())).Returns((string symbol) =>
                new ConstantObserver<MarketData>(Quotes.ContainsKey(symbol) ? Quotes[symbol] : MarketData.Empty, new ObserverState(ObserverStatus.Ok, string.Empty)));

            var tickSizes = new Mock<ITickSizeProvider>();
            // Every symbol gets the same single price-dependent tick size entry.
            tickSizes.Setup(t => t.Subscribe(It.IsAny<string>())).Returns(() => new ConstantObserver<IEnumerable<TickSizeData>>(
                new[] { new TickSizeData(TickSizeType.PriceDependent, 0, null, null, null, 0.0001, 10.0) }, new ObserverState(ObserverStatus.Ok, string.Empty)));

            // A connected account, as the trading state provider reports it once logged on.
            var tradingState = TradingState;
            tradingState.SetupGet(t => t.AccountData).Returns(new AccountData(new AccountId(77), "FX account", "FCM", "FX-77", "FCM", false));
            tradingState.SetupGet(t => t.IsConnectionEstablished).Returns(true);
            tradingState.SetupGet(t => t.IsEnablementReceived).Returns(true);
            var tradingStateFactory = new Mock<ITradingStateProviderFactory>();
            // Any trading context gets the same TradingState mock, so a test that changes it
            // affects every use.
            tradingStateFactory.Setup(f => f.Create(It.IsAny<ITradingContextManager>())).Returns(tradingState.Object);

            // Every contract is tradable for the account, which holds no position yet.
            var ordPosTrkUtility = new Mock<IOrdPosTrkUtility> { DefaultValue = DefaultValue.Mock };
            // Any contract is tradable for any account, and its first default order size is
            // 100000.
            ordPosTrkUtility.Setup(u => u.IsContractTradable(It.IsAny<string>(), It.IsAny<AccountId>())).Returns(true);
            ordPosTrkUtility.Setup(u => u.GetAdjustedFirstDefaultOrderSize(It.IsAny<string>(), It.IsAny<int>())).Returns(100000m);
            var positions = new Mock<IAggregatingPositionProvider> { DefaultValue = DefaultValue.Mock };
            // Every position subscription starts with an empty composite quantity.
            positions.Setup(p => p.Subscribe(It.IsAny<string>(), It.IsAny<AccountId>(), It.IsAny<PositionTrackingType>(), It.IsAny<bool>(), It.IsAny<bool>(), It.IsAny<bool>()))
                .Returns(() => new ConstantObserver<CompositePositionQuantityData>(CompositePositionQuantityData.Empty, new ObserverState(ObserverStatus.Ok, string.Empty)));

            // The account's trading preferences for every contract: 100,000 a click, day orders.
            var preferences = new Mock<IContractAccountTradingPreferences> { DefaultValue = DefaultValue.Mock };
            preferences.SetupGet(p => p.DefaultOrderQuantity).Returns(100000m);
            preferences.SetupGet(p => p.IcebergVisibleOrderSize).Returns(100000m);
            preferences.SetupGet(p => p.PreferredOrderDurationAndFillPolicy).Returns(new OrderDurationAndFillPolicy(OrderDuration.Day));
            preferences.SetupGet(p => p.PreferredOrderMode).Returns(OrderMode.Normal);
            preferences.SetupGet(p => p.OrderSpeculationType).Returns(OrderSpeculationType.Speculation);
            preferences.SetupGet(p => p.OrderFillEffect).Returns(OrderFillEffect.Open);
            preferences.SetupGet(p => p.DefaultLocateID).Returns(string.Empty);
            var tradingPreferences = new Mock<ITradingPreferencesProvider> { DefaultValue = DefaultValue.Mock };
            // The same preferences object is returned for every contract and account pair.
            tradingPreferences.Setup(p => p.GetContractAccountTradingPreferences(It.IsAny<string>(), It.IsAny<AccountId>())).Returns(preferences.Object);

            var ordPosTrk = new Mock<IOrdPosTrkAdapter> { DefaultValue = DefaultValue.Mock };
            // Orders is exposed through this adapter, so tests can set up or verify order calls on
            // the public Orders mock.
            ordPosTrk.SetupGet(o => o.OrderManagementProvider).Returns(Orders.Object);
            ordPosTrk.SetupGet(o => o.TradingPreferencesProvider).Returns(tradingPreferences.Object);

            // The control gets the recording button factory, so the buttons it creates land in
            // Buttons.Buttons.
            Control = new FxQuoteboardControl(Buttons, new ContextMenuManager(new Mock<IPortfolioManager> { DefaultValue = DefaultValue.Mock }.Object));
            Control.Dock = DockStyle.Fill;
            // The control is passed last and is the same object exposed as Control.
            Controller = new FxQuoteboardController(
                new Mock<IRefreshingManager> { DefaultValue = DefaultValue.Mock }.Object,
                new Mock<IEnablementManager> { DefaultValue = DefaultValue.Mock }.Object,
                cdp.Object,
                ordPosTrk.Object,
                ordPosTrkUtility.Object,
                new Mock<IOrderGraphics> { DefaultValue = DefaultValue.Mock }.Object,
                tradingStateFactory.Object,
                marketData.Object,
                _manager.GetInstance<IPriceCalculatorFactory>(),
                Resolver.Mock.Object,
                tickSizes.Object,
                new Mock<IContractRootSettingsProvider> { DefaultValue = DefaultValue.Mock }.Object,
                new Mock<IPortfolioManager> { DefaultValue = DefaultValue.Mock }.Object,
                new Mock<ITradingContextManager> { DefaultValue = DefaultValue.Mock }.Object,
                new PreferenceManagerMock(),
                positions.Object,
                Control);
            Controller.Start();
        }

        public FxQuoteboardControl Control { get; }
        public FxQuoteboardController Controller { get; }

        /// <summary>
        /// Tears down in the reverse order of construction: the controller is released first, then
        /// the control is disposed, then the component manager is shut down.
        /// </summary>
        public void Dispose()
        {
            Controller.Release();
            Control.Dispose();
            _manager.Shutdown();
        }
    }
}
