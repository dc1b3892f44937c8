/*
 * Tests the provisioning client and its login module against a local provisioning server on a
 * fixed port. That server keeps its state in ProvisioningData.xml and exposes it through Data for
 * assertions. One-time setup starts the server, points the web-service address at it, reads the
 * bootstrap section once and takes the process-wide manager that all tests share. Each test that
 * logs in therefore logs out in a finally block, so no session leaks into the next test. The
 * service-down test disposes the server and restarts it in its finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.MessageProcessorContract;
using QUAREVIA.Metadata.Service.Login;
using QUAREVIA.Metadata.Service.Provisioning;
using QUAREVIA.Metadata.Service.Provisioning.Configuration;
using QUAREVIA.Metadata.Service.Provisioning.Properties;
using QUAREVIA.Metadata.Service.Provisioning.WebService;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;
using QUAREVIA.ProvisioningService;

namespace Metadata.Tests
{
    /// <summary>
    /// The provisioning client (141, and the login module of 068 over it) against the provisioning
    /// service stand-in on 127.0.0.1, at the address of the ProvisioningWSUrl setting in this
    /// assembly's App.config; bootstrapper.settings there names ProvisioningWSImpl and system 101.
    /// </summary>
    [TestFixture]
    public class ProvisioningTests
    {
        /// <summary>
        /// Used both to start the server and to build the web-service address, so the two always
        /// agree.
        /// </summary>
        private const int PORT = 18731;

        private string _dataFile;
        private ProvisioningServer _server;
        private BootstrapConfiguration _bootstrapConfig;
        private ProvisioningManager _manager;

        [OneTimeSetUp]
        public void StartService()
        {
            // Resolved from the test directory so it does not depend on the working directory.
            _dataFile = Path.Combine(TestContext.CurrentContext.TestDirectory, "ProvisioningData.xml");
            startServer();
            // Under Mono, in NUnit's test domain, an assembly's settings do not come from this
            // App.config (the address stays at its default) and reading bootstrapper.settings again
            // later in the run gave null; so the address is set here, the section is read once, and
            // the process-wide manager (the one the login module uses) serves every test.
            Settings.Default["ProvisioningWSUrl"] = "http://127.0.0.1:" + PORT + "/ProvisioningWS.asmx";
            _bootstrapConfig = (BootstrapConfiguration)ConfigurationManager.GetSection(BootstrapConfiguration.SECTION_KEY);
            _manager = ProvisioningManagerSingleton.Instance;
        }

        [OneTimeTearDown]
        public void StopService()
        {
            _server.Dispose();
        }

        [Test]
        public void LoginModuleLogsInAndStartsTheComponentsOfTheConfiguration()
        {
            ProvisioningLoginModule module = ProvisioningLoginModule.GetInstance();
            var steps = new List<string>();

            // With the inline invoker the status callbacks run synchronously, so steps is complete
            // when Login returns.
            module.Login("trader", "secret1", (sender, e) => steps.Add(e.StatusName), new InlineSynchronizeInvoke());
            try
            {
                Assert.AreEqual(new[] { "Login to provisioning", "Start Component Manager" }, steps);
                // The configuration names a session manager over provisioning's IAuthentication.
                var sessionManager = ((ComponentManager)ProvisioningLoginModule.ComponentManager).GetInstance<ISessionManager>();
                // The session key the server tracks, used to check that the server sees the
                // session open and then closed.
                int session = sessionManager.ClientROM;
                Assert.IsTrue(_server.Data.IsSessionOpen(session));
                Assert.AreEqual(module.ProvisioningManager.GetAuthentication().GetLoginSessionToken(), sessionManager.LoginSessionToken);

                module.Logout();
                Assert.IsFalse(_server.Data.IsSessionOpen(session));
            }
            finally
            {
                // Logs out even when an assertion fails before the logout in the try block.
                module.Logout();
            }
        }

        [Test]
        public void ConfigurationIsTheOneProvisioningHoldsForTheSystem()
        {
            ProvisioningManager manager = _manager;
            // The 0 asks to replace no session; compare the limit test, where a session key is
            // passed to replace it.
            manager.GetAuthentication().Login("analyst", "secret2", 0);
            try
            {
                StringAssert.Contains("SessionManagerImpl", manager.GetConfiguration().GetConfigurationXML());
                // The system id comes from the bootstrap configuration, not from the login.
                Assert.AreEqual(101, manager.GetConfiguration().GetSystemId());
            }
            finally
            {
                manager.GetAuthentication().Logout();
            }
        }

        [Test]
        public void BatchTaskEventsAreReportedToProvisioning()
        {
            ProvisioningManager manager = _manager;
            manager.GetAuthentication().Login("analyst", "secret2", 0);
            try
            {
                var reporter = (ProvisioningWSImpl)manager.GetBatchReporter();
                // Arguments 77, 3 and 12 reach the server as history key, task type and entity
                // key; the system key 101 is filled in from the configuration.
                var task = (BatchTask)reporter.StartTask(77, 3, 12);
                task.ReportEvent("Loaded", "12 rows");
                task.ReportEvent("Checked");
                task.End();

                BatchTaskEntry recorded = _server.Data.GetTasks().Last();
                Assert.AreEqual(new[] { 101, 77, 3, 12 }, new[] { recorded.SystemKey, recorded.DQEventHistoryKey, recorded.TaskType, recorded.EntityKey.Value });
                // An event with a detail is recorded as "name: detail", one without as the name
                // alone.
                Assert.AreEqual(new[] { "Loaded: 12 rows", "Checked" }, recorded.Events);
                Assert.IsTrue(recorded.Ended);
                Assert.IsNull(task.ErrorReport);
            }
            finally
            {
                manager.GetAuthentication().Logout();
            }
        }

        [Test]
        public void RefusedLoginThrowsAndLeavesNoSession()
        {
            ProvisioningManager manager = _manager;

            Assert.Throws<InvalidUserNameOrPasswordException>(() => manager.GetAuthentication().Login("analyst", "wrong", 0));
            // The failed login left no session, so asking for its key requires authentication.
            Assert.Throws<AuthenticationRequiredException>(() => manager.GetAuthentication().GetLoginSessionKey());
        }

        [Test]
        public void LoginBeyondTheLimitIsRefusedUnlessItReplacesASession()
        {
            IAuthentication first = _manager.GetAuthentication();
            // A second client with its own web-service proxy, so two logins of the same user can
            // exist at once.
            IAuthentication second = new ProvisioningWSImpl(_bootstrapConfig, new ProvisioningWS());
            first.Login("trader", "secret1", 0);
            int firstSession = first.GetLoginSessionKey();

            // While the first session is open, another login of the same user is refused.
            Assert.Throws<MaxLoginsExceededException>(() => second.Login("trader", "secret1", 0));
            // Passing the first session's key asks the server to close that session in favour of
            // this one.
            second.Login("trader", "secret1", firstSession);

            Assert.IsFalse(_server.Data.IsSessionOpen(firstSession));
            // Only the second needs a logout; the first session was already closed by the
            // replacement.
            second.Logout();
        }

        [Test]
        public void LoginFailsWhileTheServiceIsDown()
        {
            ProvisioningLoginModule module = ProvisioningLoginModule.GetInstance();
            var steps = new List<string>();
            // With the server gone, the first web request fails.
            _server.Dispose();
            try
            {
                Assert.Throws<WebException>(() =>
                    module.Login("trader", "secret1", (sender, e) => steps.Add(e.StatusName), new InlineSynchronizeInvoke()));
                Assert.AreEqual(new[] { "Login to provisioning" }, steps);
                // The failed login leaves the module at its starting step.
                Assert.AreEqual(0, module.CurrentLoginStep);
            }
            finally
            {
                // Starts a new server in _server, so later tests have the service again and
                // StopService disposes this one.
                startServer();
            }
        }

        [Test]
        public void BatchTaskKeepsFailedReportsInItsErrorReport()
        {
            ProvisioningManager manager = _manager;
            manager.GetAuthentication().Login("analyst", "secret2", 0);
            var task = (BatchTask)((ProvisioningWSImpl)manager.GetBatchReporter()).StartTask(78, 3, null);
            // Logging out before reporting makes every following call to the service fail.
            manager.GetAuthentication().Logout();

            // These calls do not throw; their failures go into the task's ErrorReport, checked
            // below.
            task.ReportEvent("Loaded");
            task.End();

            StringAssert.Contains("Failed to report task event", task.ErrorReport);
            StringAssert.Contains("Failed end task", task.ErrorReport);
            // The end never reached the server, so its last task stays open.
            Assert.IsFalse(_server.Data.GetTasks().Last().Ended);
        }

        private void startServer()
        {
            _server = new ProvisioningServer(_dataFile, PORT);
            _server.Start();
        }

        /// <summary>
        /// Runs every call at once on the calling thread, as the UI thread the login module is
        /// handed would.
        /// </summary>
        private sealed class InlineSynchronizeInvoke : ISynchronizeInvoke
        {
            public bool InvokeRequired
            {
                // False tells callers to call directly instead of marshalling to another thread.
                get { return false; }
            }

            public IAsyncResult BeginInvoke(Delegate method, object[] args)
            {
                throw new NotSupportedException();
            }

            public object EndInvoke(IAsyncResult result)
            {
                throw new NotSupportedException();
            }

            public object Invoke(Delegate method, object[] args)
            {
                // Runs the delegate on the calling thread and returns its result.
                return method.DynamicInvoke(args);
            }
        }
    }
}
