/*
 * Starts one HostApplication per fixture, in a fresh temporary directory, and checks the trading
 * services the component manager builds on top of it. Both tests call
 * ComponentManagerAx.ComponentManagerInstance.CreateObject<TradingComponents>(), which fills that
 * class's constructor with an order and position tracking adapter, an RTD link builder and an
 * expression resolution manager. The first test reads accounts and an RTD formula. The second
 * places two resolution requests and pumps the message loop of this thread until both answers
 * arrive, then turns them into SymbolSpecification values. StopHost disposes the host before it
 * removes the directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;

namespace Host.Tests.Trading
{
    /// <summary>
    /// The trading services of the component configuration (bin/ComponentConfiguration.xml), started by
    /// the host stand-in over the services it registers: its order manager, its component factory and
    /// its expression resolution over its market data.
    /// </summary>
    [TestFixture]
    public class TradingServicesTests
    {
        private string _dataDirectory;
        private HostApplication _host;

        [OneTimeSetUp]
        public void StartHost()
        {
            // The GUID suffix gives each fixture run its own directory under the temp path.
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
        }

        [OneTimeTearDown]
        public void StopHost()
        {
            _host.Dispose();
            // Passing true deletes the directory together with everything the host wrote into it.
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void TradingComponents_StartOverTheHostsOrderManagerAndComponentFactory()
        {
            // The component manager creates TradingComponents and supplies its three constructor
            // arguments as services.
            var components = ComponentManagerAx.ComponentManagerInstance.CreateObject<TradingComponents>();
            // CollectionAssert.AreEqual compares in order, so the adapter must return account 7
            // before account 8, and no other accounts.
            CollectionAssert.AreEqual(new[] { new AccountId(7), new AccountId(8) }, components.OrdPosTrkAdapter.AccountProvider.GetAccounts().ToList());
            // The expected formula has an empty second argument, then the symbol and the field
            // name, each in double quotes.
            Assert.AreEqual("=RTD(\"OBVONIA.RTD\",,\"EPZ26\",\"Last\")", components.RtdLinkBuilder.BuildLink("EPZ26", "Last"));
        }

        [Test]
        public void TypedSymbols_AreResolvedByTheHostIntoSymbolSpecifications_AnUnknownOneUnresolved()
        {
            var resolutionManager = ComponentManagerAx.ComponentManagerInstance.CreateObject<TradingComponents>().ExpressionResolutionManager;
            IResolvedExpressionData known = null, unknown = null;
            uint knownRequest = 0, unknownRequest = 0;
            // Each answer is matched to its request by the ID that PlaceRequest returns, so the
            // two answers can arrive in either order.
            resolutionManager.ExpressionResolved += (s, e) =>
            {
                if (e.RequestId == knownRequest) known = e.ResolvedExpressionData;
                if (e.RequestId == unknownRequest) unknown = e.ResolvedExpressionData;
            };
            // The request is lower case while the assertions below expect "EPZ26", so resolution
            // gives back the symbol in its canonical case.
            knownRequest = resolutionManager.PlaceRequest("epz26");
            // This symbol is one the host does not know, and it still gets an answer, one marked
            // Unresolved.
            unknownRequest = resolutionManager.PlaceRequest("XYZ99");

            // The host answers on its application thread.
            var watch = Stopwatch.StartNew();
            // The loop stops once both answers are in, or after 10 seconds at most.
            while ((known == null || unknown == null) && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                // DoEvents runs the queued Windows messages of this thread, which is how answers
                // raised on the host's application thread get to the handler above.
                Application.DoEvents();
            }

            SymbolSpecification symbol = SymbolSpecification.CreateFromExpressionData(known);
            Assert.AreEqual(ResolveState.Resolved, symbol.ResolveState);
            Assert.AreEqual("EPZ26", symbol.FullSymbol);
            Assert.AreEqual("EPZ26", symbol.AoExpressionId);
            // An unknown symbol comes back as data whose state is Unresolved, rather than as no
            // answer at all.
            Assert.AreEqual(ResolveState.Unresolved, SymbolSpecification.CreateFromExpressionData(unknown).ResolveState);
        }

        /// <summary>The services a trading window's components take, as the component manager hands them.</summary>
        private sealed class TradingComponents
        {
            /// <summary>
            /// The component manager fills these three parameters, and the properties only keep
            /// what it passed in.
            /// </summary>
            public TradingComponents(IOrdPosTrkAdapter ordPosTrkAdapter, IRtdLinkBuilder rtdLinkBuilder, IExpressionResolutionManager expressionResolutionManager)
            {
                OrdPosTrkAdapter = ordPosTrkAdapter;
                RtdLinkBuilder = rtdLinkBuilder;
                ExpressionResolutionManager = expressionResolutionManager;
            }

            public IOrdPosTrkAdapter OrdPosTrkAdapter { get; }
            public IRtdLinkBuilder RtdLinkBuilder { get; }
            public IExpressionResolutionManager ExpressionResolutionManager { get; }
        }
    }
}
