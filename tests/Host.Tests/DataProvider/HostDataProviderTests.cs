using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.LabelDataMappers;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.VanillaOptions.BlackScholes;

namespace Host.Tests.DataProvider
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// 017's CdpAdapter, started by the component manager as the components start it, over the host
    /// stand-in's data provider and its shipped data (Config/Labels.csv, MarketData.csv, CdpData.ini):
    /// the label list, current values that follow the quotes, and the option chain of EPZ26 with the
    /// Greeks of 103's pricing model.
    /// </summary>
    [TestFixture]
    public class HostDataProviderTests
    {
        /// <summary>
        /// Registers two components, a connection factory and the adapter; the value 10 is passed
        /// as the adapter's RequestTimeout argument.
        /// </summary>
        private const string Configuration =
            "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
            "  <component name=\"CdpConnectionFactory\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpManager.AdoProvider.AdoConnectionFactory, QUAREVIA.Framework.Service.CdpClient\" />" +
            "  <component name=\"CdpAdapter\" type=\"QUAREVIA.Framework.Service.CdpClient.CdpAdapter, QUAREVIA.Framework.Service.CdpClient\">" +
            "    <argument name=\"RequestTimeout\" value=\"10\" />" +
            "  </component>" +
            "</configuration>";

        private HostMarketData _marketData;
        private HostDataProvider _provider;
        private ComponentManager _manager;
        private ICdpAdapter _adapter;

        [SetUp]
        public void SetUp()
        {
            string config = Path.Combine(HostApplication.DefaultDataDirectory, "Config");
            // The quotes come from this market data; tests read its instruments directly to know
            // the expected values.
            _marketData = new HostMarketData(Path.Combine(config, "MarketData.csv"));
            // The provider reads CdpData.ini and is given the market data, so the values it serves
            // can follow the quotes.
            _provider = new HostDataProvider(Path.Combine(config, "CdpData.ini"), _marketData);
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new HostSystemMessageSender()) });
            // Startup must run before GetInstance can return the configured adapter.
            _manager.Startup();
            _adapter = _manager.GetInstance<ICdpAdapter>();
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
            _provider.Dispose();
            _marketData.Dispose();
        }

        [Test]
        public void LabelList_HoldsTheHostsLabels()
        {
            // The subscription is asynchronous; the observer is released in finally even when an
            // assertion fails.
            IObserver<IEnumerable<LabelData>> observer = _adapter.LabelListProvider.Subscribe();
            try
            {
                // Waits until the list is Available before reading it.
                waitFor(() => observer.GetState().Status == ObserverStatus.Available, "the label list");
                // Single throws unless exactly one label has the type id "bid".
                LabelData bid = observer.GetLast().Single(label => label.CdpLabelTypeId == "bid");

                Assert.AreEqual("Bid", bid.LabelName);
                Assert.AreEqual(LabelClass.Price, bid.Class);
                Assert.AreEqual(LabelDataType.Double, bid.Type);
                Assert.AreEqual(LabelConsumerClass.Monitor | LabelConsumerClass.BlotterColumns, bid.ConsumerClass);
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void CurrentValue_FollowsTheQuotesAsTheyMove()
        {
            HostInstrument future = _marketData.Find("EPZ26");
            IObserver<LabelObserverData<double>> observer = subscribe("EPZ26", "bid", LabelClass.Price);
            try
            {
                // Waits for a value that both exists and equals the future's current bid.
                waitFor(() => observer.GetLast() != null && observer.GetLast().Value == future.Bid, "the first bid");
                // FormattedValue is expected to be the bid with two decimals in invariant culture.
                Assert.AreEqual(future.Bid.ToString("F2", System.Globalization.CultureInfo.InvariantCulture), observer.GetLast().FormattedValue);

                double first = future.Bid;
                // Ticks until the bid differs, since one tick can leave it unchanged.
                while (future.Bid == first)
                {
                    _marketData.Tick();
                }

                // The observer must then report the new bid within the timeout.
                waitFor(() => observer.GetLast().Value == future.Bid, "the moved bid");
            }
            finally
            {
                observer.Release();
            }
        }

        [Test]
        public void OptionChain_ListsTheSeriesAndItsOptionsCarryTheModelsGreeks()
        {
            // The same month is both bounds of the expiry range, so only December's series is
            // requested.
            var december = new MonthData(12, 2026);
            // The attributes ask for strike and long symbol; SymbolMapper reads the long symbol
            // from each row.
            IObserver<IEnumerable<string>> chain = _adapter.InstrumentGroupProvider.SubscribeOnOptionGroup("EPZ26", new SymbolMapper(),
                InstrumentAttributes.Strike | InstrumentAttributes.QuareviaLongSymbol,
                new OptionGroupSubscriptionParameters(OptionType.Call, december, december, null, null));
            // Subscribed before any waiting, so both requests run at once.
            IObserver<LabelObserverData<double>> delta = subscribe("EPZ26 C6000", "delta", LabelClass.InfoClassGreek);
            try
            {
                waitFor(() => chain.GetState().Status == ObserverStatus.Available, "the option chain");
                // Five calls in strike order, 5900 to 6100 in steps of 50.
                CollectionAssert.AreEqual(new[] { "EPZ26 C5900", "EPZ26 C5950", "EPZ26 C6000", "EPZ26 C6050", "EPZ26 C6100" }, chain.GetLast());

                // The host's option engine: Black's model of 103 with the volatility and rate of CdpData.ini.
                var model = new BlackModelWrapper();
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_IS_CALL, 1);
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_STRIKE_PRICE, 6000);
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_UNDER_PRICE, _marketData.Find("EPZ26").Last);
                // Days from today to expiry, clamped to zero so a past expiry gives 0 rather than
                // a negative count.
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_DAYS_TO_EXP, Math.Max(0, (new DateTime(2026, 12, 18) - DateTime.Today).TotalDays));
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_INTEREST_RATE, 0.045);
                model.SetInputValue(eOptionModelInputType.INPUT_TYPE_VOLATILITY, 0.18);
                double expected;
                // The expected delta comes from the same model, so a tolerance of 1e-9 allows only
                // rounding.
                model.CalcOutputValue(eOptionModelOutputType.OUTPUT_TYPE_DELTA, out expected);

                waitFor(() => delta.GetLast() != null && delta.GetLast().HasValue, "the delta of EPZ26 C6000");
                Assert.AreEqual(expected, delta.GetLast().Value, 1e-9);
                // The formatted delta is expected with four decimals in invariant culture.
                Assert.AreEqual(expected.ToString("F4", System.Globalization.CultureInfo.InvariantCulture), delta.GetLast().FormattedValue);
            }
            finally
            {
                chain.Release();
                delta.Release();
            }
        }

        [Test]
        public void CurrentValue_OfASymbolTheHostDoesNotKnow_Fails()
        {
            IObserver<LabelObserverData<double>> observer = subscribe("XYZ99", "bid", LabelClass.Price);
            try
            {
                // Waits for any answer other than Pending and then requires Failed, so an
                // Available answer fails the test at once instead of timing out.
                waitFor(() => observer.GetState().Status != ObserverStatus.Pending, "the answer");
                Assert.AreEqual(ObserverStatus.Failed, observer.GetState().Status);
            }
            finally
            {
                observer.Release();
            }
        }

        /// <summary>A label of a symbol as the label outputs (041) ask for it: raw, and as the host's text.</summary>
        private IObserver<LabelObserverData<double>> subscribe(string symbol, string label, LabelClass labelClass)
        {
            // The same label is subscribed twice: unscaled for the raw value and at minimal scale
            // with the host's string format for the text.
            return _adapter.LabelProvider.Subscribe(symbol,
                new List<LabelSubscriptionData>
                {
                    new LabelSubscriptionData(label, new ScaleMode(PriceScale.None)),
                    new LabelSubscriptionData(label, new ScaleMode(PriceScale.Minimal, ScaleStringFormat.Cdp | ScaleStringFormat.ExcludeExchangeSpecificPriceFormatting)),
                },
                new LabelDoubleDataMapper(labelClass, true),
                new LabelSubscriptionParameters
                {
                    DataUpdateMode = DataUpdateMode.AlwaysDoubleWithInstantIndication,
                    DataUpdateNotificationMode = DataUpdateNotificationMode.NoNotificationMode,
                });
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds; the condition is checked before the deadline, so
        /// one already true returns at once. The timeout message names what was awaited.
        /// </summary>
        private static void waitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.IsTrue(DateTime.UtcNow < end, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        /// <summary>Reads an option's long symbol, the second column the chain request asks for.</summary>
        private sealed class SymbolMapper : IDataMapper<string>
        {
            public string Create(IDataRow dataRow)
            {
                return dataRow.AsString(1);
            }

            public string Empty
            {
                get { return string.Empty; }
            }
        }
    }
}
