/*
 * Runs the metadata provider against a local IMS server that serves ImsData.xml, with one server,
 * component manager and provider shared by every test of the fixture. One-time setup writes a
 * login ini and a component configuration that points the unicaster at the server's port, starts
 * the component manager and then the provider, and takes the IMS data access from the same
 * manager. Tests go through the provider's COM interfaces with ComObject (resolve, byPrefix,
 * dataOf) or call the data access directly, and poll with waitUntil until an answer is there.
 * Tests that stop the server start a new one on the same port and wait to be connected again, so
 * later tests find the connection up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.ImsServer;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Instrument;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Metadata.Domain.Metadata.Instrument.Enums;

namespace Metadata.Tests
{
    /// <summary>
    /// The host creates the metadata provider; its services come from the component manager: the
    /// IMS connection (070) over the unicaster and message processor of the framework, connected to
    /// the IMS stand-in on 127.0.0.1, whose port the component configuration names.
    /// </summary>
    [TestFixture]
    public class MetadataProviderTests
    {
        /// <summary>
        /// The upper bound for every poll in waitUntil and for the request timeouts and event waits
        /// of the tests.
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(15);

        private string _directory;
        private string _dataFile;
        private int _port;
        private ImsServer _server;
        private ComponentManagerAx _componentManager;
        private ComObject _provider;
        private IImsDataAccess _imsDataAccess;
        /// <summary>
        /// Incremented before each provider request, so the requests of resolve and byPrefix get
        /// ids 1, 2, 3 and so on across the fixture.
        /// </summary>
        private int _requestId;

        [OneTimeSetUp]
        public void StartImsAndProvider()
        {
            _directory = Path.Combine(Path.GetTempPath(), "Metadata.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_directory);
            // The client's login session, which the IMS connection reads from quarevia.ini.
            File.WriteAllText(Path.Combine(_directory, "quarevia.ini"),
                "[QUAREVIAInfo]\r\nSerialNumber=4711\r\n[Session]\r\nSessionGUID=" + Guid.NewGuid() + "\r\n");
            // Both directories point at the fresh folder that holds the ini just written; teardown
            // deletes the folder whole.
            DomainEnvironment.PrivateDirectory = _directory;
            DomainEnvironment.TempDirectory = _directory;

            _dataFile = Path.Combine(TestContext.CurrentContext.TestDirectory, "ImsData.xml");
            // Port 0 lets the server take a free port; _port keeps it, both for the configuration
            // below and for the servers tests start again on that same port.
            _server = new ImsServer(_dataFile, 0);
            _server.Start();
            _port = _server.Port;

            string configuration = Path.Combine(_directory, "ComponentConfiguration.xml");
            // The unicaster is given the server's address and a 200 ms reconnect interval, and the
            // data access a command timeout of 5 seconds.
            File.WriteAllText(configuration,
                "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
                "<component name=\"TCP Socket to IMS\" type=\"QUAREVIA.Framework.Core.Unicaster.UnicasterImpl, QUAREVIA.Framework\">" +
                "<argument name=\"host\" value=\"127.0.0.1\"/><argument name=\"port\" value=\"" + _port + "\"/>" +
                "<argument name=\"reconnect-interval-ms\" value=\"200\"/></component>" +
                "<component name=\"SessionManager\" type=\"QUAREVIA.Market.Client.ImsConnection.SessionManagerImsImpl, QUAREVIA.Market.Client.ImsConnection\"/>" +
                "<component name=\"MessageProcessor\" type=\"QUAREVIA.Framework.Core.MessageProcessor.MessageProcessorImpl, QUAREVIA.Framework\"/>" +
                "<component name=\"ImsDataAccess\" type=\"QUAREVIA.Market.Client.ImsConnection.ImsDataAccess, QUAREVIA.Market.Client.ImsConnection\">" +
                "<argument name=\"ims-command-timeout-seconds\" value=\"5\"/></component>" +
                "</configuration>");

            // The ini file is registered before the manager is created and started up.
            ComponentManagerAx.RegisterExternalComponent(typeof(IIniFile), new MetadataIniFile());
            _componentManager = new ComponentManagerAx();
            _componentManager.SetUpConfigurationFileName(configuration);
            _componentManager.Startup();

            // The provider is created and started only after the component manager has started,
            // since its services come from that manager.
            _provider = new ComObject(new QUAREVIA.MetadataProvider.MetadataProvider());
            _provider.Call("Start");
            // ImsComponents only takes an IImsDataAccess in its constructor, so creating it
            // through the manager hands the tests the manager's own data access.
            _imsDataAccess = ComponentManagerAx.ComponentManagerInstance.CreateObject<ImsComponents>().ImsDataAccess;
        }

        [OneTimeTearDown]
        public void StopImsAndProvider()
        {
            // Shut down in reverse order: the provider before the manager it uses, then the
            // server, then the folder.
            _provider.Call("Shutdown");
            _componentManager.Shutdown();
            _server.Dispose();
            Directory.Delete(_directory, true);
        }

        #region Runs

        [Test]
        public void InstrumentIsResolvedFromTheImsData()
        {
            Assert.IsTrue((bool)_provider.Call("IsConnected"), "the provider is connected to the IMS");

            object[] instruments = resolve("EPH24");

            Assert.AreEqual(1, instruments.Length);
            // ResolutionResult is an enum of the embedded library, so it is compared by its name.
            Assert.AreEqual("Success", ComObject.Field(instruments[0], "ResolutionResult").ToString());
            Assert.AreEqual("F.US.EPH24", ComObject.Field(instruments[0], "QuareviaFullName"));
            Assert.AreEqual(11, ComObject.Field(instruments[0], "InstrumentId"));
            Assert.AreEqual("E-mini S&P 500, Mar 24", ComObject.Field(instruments[0], "Description"));
            Assert.AreEqual(0.25, ComObject.Field(instruments[0], "TickSize"));
        }

        [Test]
        public void InstrumentsOfAPrefixAreListed()
        {
            object[] instruments = dataOf(byPrefix("EP"));

            // The order of the listed instruments does not matter, only that these three are the
            // ones.
            CollectionAssert.AreEquivalent(new[] { "F.US.EPZ23", "F.US.EPH24", "F.US.EPM24" },
                instruments.Select(instrument => ComObject.Field(instrument, "QuareviaFullName")));
        }

        [Test]
        public void SymbolsAreSearchedByDescription()
        {
            var none = new List<int>();
            // Empty lists leave the search limited to the description text alone.
            SymbolSearchResponse response = _imsDataAccess.FindSymbols(new SearchCriteria("nasdaq", none, none, none, none, none));

            Assert.AreEqual(1, response.Symbols.Count);
            Assert.AreEqual("ENQZ23", response.Symbols[0][0]);
        }

        #endregion

        #region Rules and error paths

        [Test]
        public void UnknownSymbolIsReportedInvalid()
        {
            object[] instruments = resolve("XYZ99");

            Assert.AreEqual("InvalidSymbol", ComObject.Field(instruments.Single(), "ResolutionResult").ToString());
        }

        [Test]
        public void UnknownPrefixEndsInTheImsError()
        {
            ComObject request = byPrefix("ZZ");

            // dataOf is not used here because it asserts that GetError is empty.
            waitUntil(() => (bool)request.Call("IsReady"));
            StringAssert.Contains("Unknown symbol prefix 'ZZ'", (string)request.Call("GetError"));
        }

        [Test]
        public void RequestTheImsDoesNotAnswerTimesOut()
        {
            string error = null;
            var answered = new ManualResetEvent(false);
            // With a 300 ms timeout and no reply, the handler gets no response and the error text
            // "Timeout".
            _imsDataAccess.RequestDialectMetadata(3, (response, errorDescription) =>
            {
                error = errorDescription;
                answered.Set();
            }, TimeSpan.FromMilliseconds(300));

            Assert.IsTrue(answered.WaitOne(WAIT), "the request ends");
            Assert.AreEqual("Timeout", error);
        }

        [Test]
        public void ReplyReachesTheHandlerWhenAnotherRequestOfItFailsToBeSent()
        {
            var answers = new List<string>();
            MetadataResponseHandler onExchanges = (response, errorDescription) =>
            {
                lock (answers) answers.Add(response != null ? "exchanges" : errorDescription);
            };
            var handling = new ManualResetEvent(false);
            var handled = new ManualResetEvent(false);
            try
            {
                // A reply still in its handler holds up the replies that came after it.
#pragma warning disable CS0618 // Type or member is obsolete
                _imsDataAccess.RequestInstrumentList(new InstrumentListRequest("EP", "US", InstrumentListType.Futures, RequestActionType.Subscribe, 0, false, ReturnMetadataFor.SYMBOL, false),
                    (response, errorDescription) => { handling.Set(); handled.WaitOne(WAIT); }, WAIT);
#pragma warning restore CS0618
                // Sent while the connection is up, so its reply waits behind the blocked handler.
                _imsDataAccess.RequestMetadata(new MetadataRequest(0, MetadataType.NoMetadata, CSpecType.CST_ANY_INSTRUMENT, false), onExchanges, WAIT);
                var none = new List<int>();
                _imsDataAccess.FindSymbols(new SearchCriteria("nasdaq", none, none, none, none, none));
                Assert.IsTrue(handling.WaitOne(WAIT), "the first reply is being handled");
                // The server is disposed while the first handler still blocks, so the connection
                // breaks.
                _server.Dispose();
                waitUntil(() => _imsDataAccess.ConnectionStatus != ConnectionStatus.Connected);

                // Sent while the connection is down, so it fails to be sent; its failure reaches
                // onExchanges before the reply of the earlier request does once the handler is
                // released.
                _imsDataAccess.RequestMetadata(new MetadataRequest(0, MetadataType.NoMetadata, CSpecType.CST_ANY_INSTRUMENT, false), onExchanges, WAIT);
                handled.Set();

                // Two answers are expected: the send failure first, then the held-up reply to the
                // first RequestMetadata.
                waitUntil(() => { lock (answers) return answers.Count == 2; });
                lock (answers)
                {
                    StringAssert.StartsWith("Failed to send message", answers[0]);
                    Assert.AreEqual("exchanges", answers[1]);
                }
            }
            finally
            {
                // Released again here so the handler never stays blocked when an assertion above
                // fails, and the server comes back on the port the configuration names.
                handled.Set();
                _server = new ImsServer(_dataFile, _port);
                _server.Start();
                waitUntil(() => _imsDataAccess.ConnectionStatus == ConnectionStatus.Connected);
            }
            // A second after reconnection gives a request that was still queued the time to go out
            // and be answered; the count must still be two.
            Thread.Sleep(TimeSpan.FromSeconds(1));
            lock (answers) Assert.AreEqual(2, answers.Count, "the request that was not sent is not sent when the IMS comes back");
        }

        [Test]
        public void ConnectionIsMadeAgainWhenTheImsComesBack()
        {
            var statuses = new List<ConnectionStatus>();
            EventHandler<ConnectionStatusEventArgs> onStatus = (sender, e) => { lock (statuses) statuses.Add(e.ConnectionStatus); };
            _imsDataAccess.ConnectionStatusChanged += onStatus;
            try
            {
                // With the server gone the status leaves Connected, and a direct request then
                // throws instead of waiting.
                _server.Dispose();
                waitUntil(() => _imsDataAccess.ConnectionStatus != ConnectionStatus.Connected);
                var none = new List<int>();
                Assert.Throws<ImsDataAccessException>(() => _imsDataAccess.FindSymbols(new SearchCriteria("gold", none, none, none, none, none)),
                    "a request is not sent while the IMS is away");

                // A new server on the same port lets the unicaster connect again without changing
                // the configuration.
                _server = new ImsServer(_dataFile, _port);
                _server.Start();
                waitUntil(() => _imsDataAccess.ConnectionStatus == ConnectionStatus.Connected);

                // Resolving through the provider after reconnection shows the whole path works
                // again.
                Assert.AreEqual("F.US.GCEG24", ComObject.Field(resolve("GCEG24").Single(), "QuareviaFullName"));
                lock (statuses)
                {
                    // The statuses seen must include Broken, and the last one must be Connected.
                    CollectionAssert.Contains(statuses, ConnectionStatus.Broken);
                    Assert.AreEqual(ConnectionStatus.Connected, statuses.Last());
                }
            }
            finally
            {
                // Unsubscribed because the data access is shared by all tests of the fixture.
                _imsDataAccess.ConnectionStatusChanged -= onStatus;
            }
        }

        #endregion

        private object[] resolve(string symbol)
        {
            // Type and Mode are given as 0; Structure turns each into the field's enum type.
            object parameters = ComObject.Structure("InstrumentInfoRequestParams", "Type", 0, "Mode", 0);
            return dataOf(new ComObject(_provider.Call("GetInstrumentInfo", new object[] { ++_requestId, new[] { symbol }, parameters })));
        }

        private ComObject byPrefix(string prefix)
        {
            // The list type is cast to byte so that Enum.ToObject gets a value it can turn into
            // the field's enum.
            object parameters = ComObject.Structure("InstrumentsByPrefixRequestParams",
                "Prefix", prefix, "CountryCode", "US", "InstrumentListType", (byte)InstrumentListType.Futures);
            return new ComObject(_provider.Call("GetInstrumentsByPrefix", new object[] { ++_requestId, parameters }));
        }

        private static object[] dataOf(ComObject request)
        {
            waitUntil(() => (bool)request.Call("IsReady"));
            // The assertion's message is the error text itself, so a failed request shows why it
            // failed.
            Assert.IsTrue(string.IsNullOrEmpty((string)request.Call("GetError")), (string)request.Call("GetError"));
            // InstrumentInfos reads the instruments the request's GetData packs, one
            // InstrumentInfo structure after the other.
            return request.InstrumentInfos();
        }

        private static void waitUntil(Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Polls every 20 ms; Assert.Less fails the test once WAIT (15 s) has passed without
            // the condition coming true.
            while (!condition())
            {
                Assert.Less(stopwatch.Elapsed, WAIT, "waited too long");
                Thread.Sleep(20);
            }
        }
    }
}
