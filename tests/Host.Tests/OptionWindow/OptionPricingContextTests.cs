/*
 * Runs a pricing round trip without a window. The host's pricing contexts are wired to the data
 * provider's option engine and to a context holder manager. A group is created with one call
 * holder, and a theoretical value is subscribed through the component manager's ICdpAdapter,
 * priced in that holder's context. Setting a what-if volatility on the group and ticking the
 * market data must then notify the manager's listeners and raise the subscribed value. SetUp
 * builds the market data before the provider that is given it, and TearDown shuts the component
 * manager down before disposing the provider and then the market data.
 */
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
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.LabelDataMappers;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.OptionPricingContextHolderManager;
using QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract;

namespace Host.Tests.OptionWindow
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// The option window's pricing context holder manager (120) over the host's pricing contexts:
    /// a what-if volatility the host sets on a group reaches the manager's listeners, and the host's
    /// data provider prices the options asked for in the context of the group's holder with it.
    /// </summary>
    [TestFixture]
    public class OptionPricingContextTests
    {
        /// <summary>
        /// Declares a connection factory and the adapter with a RequestTimeout argument of 10; the
        /// test later asks the component manager for ICdpAdapter, so the adapter entry is what the
        /// subscription depends on.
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

        [SetUp]
        public void SetUp()
        {
            string config = Path.Combine(HostApplication.DefaultDataDirectory, "Config");
            _marketData = new HostMarketData(Path.Combine(config, "MarketData.csv"));
            _provider = new HostDataProvider(Path.Combine(config, "CdpData.ini"), _marketData);
            // The XML above declares no ISystemMessageSender, so the host's sender is supplied as
            // an external component registered under that interface; Startup runs here, before the
            // test calls GetInstance.
            _manager = new ComponentManager(Configuration, null,
                new[] { new ExternalComponent(new[] { typeof(ISystemMessageSender) }, new HostSystemMessageSender()) });
            _manager.Startup();
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
            _provider.Dispose();
            _marketData.Dispose();
        }

        [Test]
        public void WhatIfVolatilityOfAGroup_ReachesTheWindowsAndPricesItsHoldersOptions()
        {
            // The wiring runs both ways: the provider prices through the contexts, the contexts
            // reach the manager, and the manager calls back into the contexts; all of it is done
            // before any group or holder exists.
            var contexts = new HostOptionPricingContexts(_provider.OptionEngine);
            _provider.PricingContexts = contexts;
            var managerAx = new OptionPricingContextHolderManagerAx();
            managerAx.SetCallback(contexts);
            contexts.Manager = managerAx;
            Guid groupId = managerAx.CreateGroup();
            // The returned holder id later becomes the subscription's OptionContextId, and the "Z"
            // call is what the assertion on the received what-if data filters for.
            Guid holderId = managerAx.CreateOptionPricingContextHolder(groupId, 26, "Z", OptionType.Call);
            var received = new List<WhatIfParameterData>();
            // Data from every event is appended, so the later Single sees all entries raised, not
            // just the last event's.
            managerAx.WhatIfParametersChanged += (sender, e) => received.AddRange(e.Data);

            // Both fields are the theoretical value at two scales; setting OptionContextId to the
            // holder is what ties this price to the group's what-if values.
            IObserver<LabelObserverData<double>> value = _manager.GetInstance<ICdpAdapter>().LabelProvider.Subscribe("EPZ26 C6000",
                new List<LabelSubscriptionData>
                {
                    new LabelSubscriptionData("theoreticalvalue", new ScaleMode(PriceScale.None)),
                    new LabelSubscriptionData("theoreticalvalue", new ScaleMode(PriceScale.Minimal, ScaleStringFormat.Cdp)),
                },
                new LabelDoubleDataMapper(LabelClass.Price, true),
                new LabelSubscriptionParameters
                {
                    DataUpdateMode = DataUpdateMode.AlwaysDoubleWithInstantIndication,
                    DataUpdateNotificationMode = DataUpdateNotificationMode.NoNotificationMode,
                    OptionContextId = holderId,
                });
            try
            {
                // The first value, read before any what-if exists, is the market-priced baseline.
                waitFor(() => value.GetLast() != null && value.GetLast().HasValue, "the theoretical value");
                double market = value.GetLast().Value;

                // The market data is ticked only after the what-if is set, and both steps come
                // before the assertions.
                contexts.SetWhatIf(groupId, new HostWhatIfValues { Volatility = 0.35 });
                _marketData.Tick();

                // Single throws unless exactly one call entry with month code "Z" was received;
                // the volatility is compared as the formatted string.
                Assert.AreEqual("0.35", received.Single(data => data.OptionType == OptionType.Call && data.MonthCode == "Z").FormattedVolatility);
                // At 0.35 instead of the market's 0.18 the at-the-money call is worth nearly twice as much.
                waitFor(() => value.GetLast().Value > 1.7 * market, "the what-if value");
            }
            finally
            {
                // Releasing in finally ends the subscription even when a wait times out, before
                // TearDown shuts the manager down.
                value.Release();
            }
        }

        /// <summary>
        /// Polls every 20 ms for up to 10 seconds. The deadline is checked only after a failed
        /// check, so a condition that turns true on the last poll still passes, and a timeout fails
        /// with the given description.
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
    }
}
