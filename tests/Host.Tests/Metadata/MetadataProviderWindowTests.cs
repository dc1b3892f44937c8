/*
 * One IMS server, one host and one window are shared by all tests of the fixture. The server
 * starts on port 0, and the host's ini is pointed at the port it got. The data directory is built
 * by hand before the host starts: a component configuration whose unicaster points at a port
 * nobody listens on, and a copy of the default ini. Each test asks through the window, then polls
 * the window's Status until it no longer starts with "Asking".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.HostStandIn;
using QUAREVIA.ImsServer;

namespace Host.Tests.Metadata
{
    /// <summary>
    /// The metadata provider (038) as the host asks it, over the IMS connection (070) whose address
    /// the IMS address provider (070) takes from the host's login-server answer ([HostStandIn]
    /// ImsAddress): the unicaster's own port is one nobody listens on, the IMS stand-in runs on
    /// the port the host answers.
    /// </summary>
    [TestFixture]
    public class MetadataProviderWindowTests
    {
        /// <summary>
        /// The upper bound for each waitForAnswer loop.
        /// </summary>
        private static readonly TimeSpan WAIT = TimeSpan.FromSeconds(20);

        private string _dataDirectory;
        private ImsServer _server;
        private HostApplication _host;
        private MetadataProviderHostWindow _window;

        [OneTimeSetUp]
        public void StartImsAndHost()
        {
            // Port 0 lets the server take a free port; the port it got is read back from
            // _server.Port when the ini is written.
            _server = new ImsServer(Path.Combine(TestContext.CurrentContext.TestDirectory, "ImsData.xml"), 0);
            _server.Start();

            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            // Config and Private exist before HostApplication is created, so the component
            // configuration and the ini below are in place when Start reads them.
            Directory.CreateDirectory(Path.Combine(_dataDirectory, "Config"));
            Directory.CreateDirectory(Path.Combine(_dataDirectory, "Private"));
            // Each component element names a type to load. The unicaster gets the port from
            // unusedPort(), where nothing answers, so a working connection can only come from the
            // address the host answers.
            File.WriteAllText(Path.Combine(_dataDirectory, "Config", "ComponentConfiguration.xml"),
                "<configuration xmlns=\"http://www.quarevia.com/ComponentManager/FrameworkConfiguration\">" +
                "<component name=\"TCP Socket to IMS\" type=\"QUAREVIA.Framework.Core.Unicaster.UnicasterImpl, QUAREVIA.Framework\">" +
                "<argument name=\"host\" value=\"127.0.0.1\"/><argument name=\"port\" value=\"" + unusedPort() + "\"/></component>" +
                "<component name=\"UnicasterSessionInfoProvider\" type=\"QUAREVIA.Market.Client.ImsConnection.UnicasterSessionInfoProvider, QUAREVIA.Market.Client.ImsConnection\"/>" +
                "<component name=\"SessionManager\" type=\"QUAREVIA.Market.Client.ImsConnection.SessionManagerImsImpl, QUAREVIA.Market.Client.ImsConnection\"/>" +
                "<component name=\"MessageProcessor\" type=\"QUAREVIA.Framework.Core.MessageProcessor.MessageProcessorImpl, QUAREVIA.Framework\"/>" +
                "<component name=\"ImsDataAccess\" type=\"QUAREVIA.Market.Client.ImsConnection.ImsDataAccess, QUAREVIA.Market.Client.ImsConnection\"/>" +
                "</configuration>");
            string iniFile = Path.Combine(_dataDirectory, "Private", "quarevia.ini");
            // Copying brings over the rest of the default ini; only ImsAddress is then changed, to
            // the server's loopback address and port.
            File.Copy(Path.Combine(HostApplication.DefaultDataDirectory, "Private", "quarevia.ini"), iniFile);
            new IniFile(iniFile).WriteValue("HostStandIn", "ImsAddress", "127.0.0.1:" + _server.Port);

            _host = new HostApplication(_dataDirectory);
            _host.Start();
            _window = (MetadataProviderHostWindow)_host.Open("MetadataProvider");
            _window.Show();
        }

        [OneTimeTearDown]
        public void StopHostAndIms()
        {
            _window.Close();
            _host.Dispose();
            _server.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void TheProviderIsConnectedToTheImsAddressTheHostAnswers()
        {
            Assert.IsTrue(_window.IsConnected);
        }

        [Test]
        public void ExchangesAreShownAndAskedAgainFromTheProvidersCache()
        {
            // Asked twice the same way: the first Status must say the IMS answered, the second
            // that the provider's cache answered at once.
            _window.AskExchanges();
            waitForAnswer();
            CollectionAssert.AreEqual(new[] { "1 CME CST_FUTURE", "2 COMEX CST_FUTURE" }, _window.Exchanges);
            StringAssert.Contains("answered by the IMS", _window.Status);

            _window.AskExchanges();
            waitForAnswer();
            StringAssert.Contains("2 exchanges, answered at once from the provider's cache", _window.Status);
        }

        [Test]
        public void InstrumentsOfAPrefixAreShownAndAnUnknownPrefixHasNone()
        {
            _window.AskInstruments("EP");
            waitForAnswer();
            CollectionAssert.AreEqual(new[]
            {
                "F.US.EPZ23 E-mini S&P 500, Dec 23 0.25 2023-12-15",
                "F.US.EPH24 E-mini S&P 500, Mar 24 0.25 2024-03-15",
                "F.US.EPM24 E-mini S&P 500, Jun 24 0.25 2024-06-21",
            }, _window.Instruments);

            // An unknown prefix yields an empty list, and Status still reports the count with the
            // prefix quoted.
            _window.AskInstruments("ZZ");
            waitForAnswer();
            CollectionAssert.IsEmpty(_window.Instruments);
            StringAssert.StartsWith("0 instruments of 'ZZ'", _window.Status);
        }

        private void waitForAnswer()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The loop waits only while Status starts with "Asking", so it depends on each Ask
            // method setting such a status before it returns. Otherwise the loop would end at once
            // on the previous answer.
            while (_window.Status.StartsWith("Asking", StringComparison.Ordinal))
            {
                // Assert.Less ends the loop by failing the test once 20 seconds have passed.
                // DoEvents lets the answer arrive on this thread.
                Assert.Less(stopwatch.Elapsed, WAIT, "waited too long");
                Application.DoEvents();
            }
        }

        private static int unusedPort()
        {
            // Port 0 gets a free loopback port from the system. The listener is stopped right
            // away, which leaves the port known but unlistened.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
