using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.HostStandIn;
using QUAREVIA.News.DJWidget.OBVONIA.ApplicationWrapper;

namespace Host.Tests.HeatMap
{
    /// <summary>
    /// The heat map widget (008) as the host creates it: the window navigates to the page that
    /// quarevia.ini names, with its state handed to the page encrypted by the host's encryptor;
    /// the state the page sets is kept in the window's archive for the next start; after a navigate
    /// error the next configured address is used.
    /// </summary>
    /// <remarks>
    /// Mono's web browser has no engine, so the address a window navigated to is read from the
    /// window's own record of it in the log ("Navigating to ...").
    /// </remarks>
    [TestFixture]
    public class HeatMapWindowTests
    {
        private string _dataDirectory;
        private HostApplication _host;
        private HostWindow _window;
        private MemoryAppender _log;

        [SetUp]
        public void SetUp()
        {
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            _log = new MemoryAppender();
            ((Hierarchy)LogManager.GetRepository(typeof(Log).Assembly)).Root.AddAppender(_log);
        }

        [TearDown]
        public void TearDown()
        {
            if (_window != null && !_window.IsDisposed)
            {
                _window.Close();
                _window.Dispose();
            }
            ((Hierarchy)LogManager.GetRepository(typeof(Log).Assembly)).Root.RemoveAppender(_log);
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void NavigatesToTheConfiguredPageAndKeepsThePagesStateInTheArchive()
        {
            open();
            // The host set its stand-in page as the news provider's page.
            string page = iniFile().ReadValue("SharedDomain", "HeatMap_Url");
            Assert.That(page, Does.StartWith("file:///").And.EndWith("/Pages/HeatMap.html"));
            Assert.AreEqual(page, pageOf(navigatedUrl()));
            Assert.AreEqual("state=default&openHeadlines=0", parametersOf(navigatedUrl()));

            // The page sets its state through the window's script bridge.
            ((HeatMapWidgetHandler)browser().ObjectForScripting).SetState("technology sector");
            Assert.IsTrue(_window.IsModified);
            _window.Close();
            _window.Dispose();

            open();
            Assert.AreEqual("technology sector", ((HeatMapWidgetHandler)browser().ObjectForScripting).State);
            Assert.AreEqual("state=technology%20sector&openHeadlines=0", parametersOf(navigatedUrl()));
        }

        [Test]
        public void AWindowOpenedForThePageShowsItsStateWithHeadlines()
        {
            open();
            var startInfo = new HeatMapWidgetStartInfo { State = "energy", Size = new System.Drawing.Size(400, 300) };

            ((IUpdatableWindowAx)_window.Component).UpdateFromArchive(startInfo.Serialize(0).Bytes);

            Assert.AreEqual("state=energy&openHeadlines=1", parametersOf(navigatedUrl()));
            Assert.AreEqual(new System.Drawing.Size(400, 300), _window.ClientSize);
        }

        [Test]
        public void ANavigateErrorSwitchesToTheNextAddress()
        {
            iniFile().WriteValue("SharedDomain", "HeatMap_Url", "http://127.0.0.1:8081/heatmap; http://127.0.0.1:8082/heatmap?lang=en");
            var provider = new HeatMapUrlProvider(encryptor());

            string first = provider.GetHeatMapUrl("default", false);
            provider.NotifyNavigateError();
            string second = provider.GetHeatMapUrl("default", true);
            provider.NotifyNavigateError();
            string third = provider.GetHeatMapUrl("default", false);

            Assert.AreEqual("http://127.0.0.1:8081/heatmap", pageOf(first));
            Assert.That(second, Does.StartWith("http://127.0.0.1:8082/heatmap?lang=en&q="));
            Assert.AreEqual("state=default&openHeadlines=1", parametersOf(second));
            Assert.AreEqual("http://127.0.0.1:8081/heatmap", pageOf(third));
        }

        private void open()
        {
            _window = _host.OpenComponent("HeatMapWindowAx");
            _window.Show();
            Application.DoEvents();
        }

        private HeatMapWebBrowser browser()
        {
            return ((Control)_window.Component).Controls.OfType<HeatMapWebBrowser>().Single();
        }

        /// <summary>
        /// The address of the window's latest navigation.
        /// </summary>
        private string navigatedUrl()
        {
            Match navigation = _log.GetEvents()
                .Select(e => Regex.Match(e.RenderedMessage, "^Navigating to (\\S+), openHeadlines="))
                .LastOrDefault(m => m.Success);
            Assert.IsNotNull(navigation, "the window navigated");
            return navigation.Groups[1].Value;
        }

        private IniFile iniFile()
        {
            return new IniFile(Path.Combine(_host.PrivateDirectory, "quarevia.ini"));
        }

        private HostTextEncryptor encryptor()
        {
            return new HostTextEncryptor(iniFile().ReadValue("HostStandIn", "TextEncryptionKey"));
        }

        private static string pageOf(string url)
        {
            return url.Substring(0, url.IndexOf("?q=", StringComparison.Ordinal));
        }

        /// <summary>
        /// The page's parameters as its server reads them: the q parameter decrypted with the host's key.
        /// </summary>
        private string parametersOf(string url)
        {
            Match q = Regex.Match(url, "[?&]q=([^&]*)");
            Assert.IsTrue(q.Success, "the page's parameters are in " + url);
            return encryptor().Decrypt(Uri.UnescapeDataString(q.Groups[1].Value));
        }
    }
}
