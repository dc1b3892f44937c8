/*
 * Runs the agent component in-process through ComponentManager, configured by CenterFixture with a
 * one-second start-attempts interval. Tests start and stop a CenterServer to make the center
 * reachable or not. Before a server starts, they write agent-configuration.txt or edit
 * configuration-set-default.xml in the center directory, so the agent receives short intervals and
 * extra plug-ins when it asks the center. Outcomes are read from the agent's IsCollecting flag and
 * the center's accounts.txt, agents.txt and data/1.txt, polled with CenterFixture.WaitFor. Every
 * test shuts the manager down in finally, so the agent does not keep running after the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Agent;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Core.Components;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// The agent component, created from its component configuration as the agent service creates
    /// it, against the center stand-in.
    /// </summary>
    [TestFixture]
    public class CustomerExperienceAgentTests
    {
        /// <summary>
        /// Start attempts come once per second, so the reconnect tests fit within their 10 to 15
        /// second waits.
        /// </summary>
        private const string ShortIntervals =
            "<argument name=\"start-attempts-interval\" value=\"00:00:01\" />";

        [OneTimeSetUp]
        public void InitializeAgentContext()
        {
            // This is the same fixed temp directory as in the configuration tests, initialized
            // once before any agent starts.
            string directory = Path.Combine(Path.GetTempPath(), "ce-tests-context");
            AgentContext.Initialize(directory, directory, directory, AgentDataOperationMode.Full);
        }

        [Test]
        public void AgentKeepsTryingUntilTheCenterIsReachable()
        {
            using (var fixture = new CenterFixture())
            {
                ComponentManager manager = startAgent(fixture);
                try
                {
                    var agent = manager.GetInstance<CustomerExperienceAgent>();
                    // 2.5 s allows about two start attempts at the one-second interval while
                    // nothing listens on the port.
                    System.Threading.Thread.Sleep(2500);
                    Assert.IsFalse(agent.IsCollecting, "no center, no data collection");

                    // The server starts on the fixture's port while the agent is already trying to
                    // reach it.
                    using (fixture.StartCenter())
                    {
                        Assert.IsTrue(CenterFixture.WaitFor(() => agent.IsCollecting, TimeSpan.FromSeconds(10)), "a later attempt starts collecting");
                        // After registration, accounts.txt holds the tab-separated fields 1, true
                        // and -1.
                        StringAssert.Contains("\t1\ttrue\t-1", fixture.ReadCenterFile("accounts.txt"), "account 1 with the default configuration set");
                    }
                }
                finally
                {
                    manager.Shutdown();
                }
            }
        }

        [Test]
        public void AgentStopsCollectingWhenTheCenterIsLostAndStartsAgainWhenItIsBack()
        {
            using (var fixture = new CenterFixture())
            {
                // Processing and polling every second make center calls, and so their failures,
                // happen quickly once the server is gone.
                File.WriteAllText(Path.Combine(fixture.CenterDirectory, "agent-configuration.txt"),
                    "AgentProcessingInterval=00:00:01\nAgentDataRequestPollingInterval=00:00:01\nAgentConfigurationRenewalInterval=00:01:00\n");
                ComponentManager manager;
                CustomerExperienceAgent agent;
                // Leaving this using disposes the server, which cuts the agent off while the
                // manager keeps running.
                using (fixture.StartCenter())
                {
                    manager = startAgent(fixture);
                    agent = manager.GetInstance<CustomerExperienceAgent>();
                    Assert.IsTrue(CenterFixture.WaitFor(() => agent.IsCollecting, TimeSpan.FromSeconds(10)));
                }

                try
                {
                    // Loss of the center is detected only after repeated failures, so the wait
                    // allows up to 15 s at one-second intervals.
                    Assert.IsTrue(CenterFixture.WaitFor(() => !agent.IsCollecting, TimeSpan.FromSeconds(15)),
                        "three failed center calls in a row count as a lost connection");

                    // A new server uses the same port and directory, so the agent's next start
                    // attempt reaches it.
                    using (fixture.StartCenter())
                    {
                        Assert.IsTrue(CenterFixture.WaitFor(() => agent.IsCollecting, TimeSpan.FromSeconds(15)), "the start attempts resume");
                    }
                }
                finally
                {
                    manager.Shutdown();
                }
            }
        }

        [Test]
        public void AgentWithAnUnknownConfigurationSetDoesNotCollect()
        {
            using (var fixture = new CenterFixture())
            {
                // Without the default set file, the center has no configuration set to hand the
                // agent.
                File.Delete(Path.Combine(fixture.CenterDirectory, "configuration-set-default.xml"));
                using (fixture.StartCenter())
                {
                    ComponentManager manager = startAgent(fixture);
                    try
                    {
                        // The agent still registers, so accounts.txt fills.
                        Assert.IsTrue(CenterFixture.WaitFor(() => fixture.ReadCenterFile("accounts.txt").Length > 0, TimeSpan.FromSeconds(10)));
                        // The extra 1.5 s leaves time for a collection start that must not happen.
                        System.Threading.Thread.Sleep(1500);
                        Assert.IsFalse(manager.GetInstance<CustomerExperienceAgent>().IsCollecting);
                        Assert.AreEqual(string.Empty, fixture.ReadCenterFile("agents.txt"), "no version is reported without a configuration set");
                    }
                    finally
                    {
                        manager.Shutdown();
                    }
                }
            }
        }

        [Test]
        public void AssignedPluginsRunSideBySideAndStopWithTheAgent()
        {
            using (var fixture = new CenterFixture())
            using (fixture.StartCenter())
            {
                // Processing runs every second and data polling every minute.
                File.WriteAllText(Path.Combine(fixture.CenterDirectory, "agent-configuration.txt"),
                    "AgentProcessingInterval=00:00:01\nAgentDataRequestPollingInterval=00:01:00\nAgentConfigurationRenewalInterval=00:01:00\n");
                ComponentManager manager = startAgent(fixture);
                // data/1.txt holds what the center stored for account 1.
                Func<string> stored = () => fixture.ReadCenterFile(Path.Combine("data", "1.txt"));
                Stopwatch stopping;
                try
                {
                    // Two or more TotalCPU entries show that more than the first sampling pass
                    // arrived.
                    Assert.IsTrue(CenterFixture.WaitFor(() => Regex.Matches(stored(), @"\[Performance Monitor\]\.\[TotalCPU\]").Count >= 2, TimeSpan.FromSeconds(20)),
                        "Performance Monitor's sampling passes reach the center");
                    StringAssert.Contains("[PC Properties].[ClientSerialNumber]", stored(), "PC Properties ran beside it");
                }
                finally
                {
                    // Timing starts in finally, so it measures Shutdown alone; the 5 s bound is
                    // exceeded if the looping plug-in does not stop.
                    stopping = Stopwatch.StartNew();
                    manager.Shutdown();
                }

                Assert.Less(stopping.Elapsed, TimeSpan.FromSeconds(5), "the looping plug-in stops with the agent");
            }
        }

        [Test]
        public void CollectedDataTriggersTheTraceRouteRulesOfAnotherPlugin()
        {
            using (var fixture = new CenterFixture())
            {
                File.WriteAllText(Path.Combine(fixture.CenterDirectory, "agent-configuration.txt"),
                    "AgentProcessingInterval=00:00:01\nAgentDataRequestPollingInterval=00:01:00\nAgentConfigurationRenewalInterval=00:01:00\n");
                string set = Path.Combine(fixture.CenterDirectory, "configuration-set-default.xml");
                File.WriteAllText(set, File.ReadAllText(set).Replace("</configurationSet>",
                    "<plugin id=\"115\" pluginID=\"15\"><![CDATA[<TraceRoutePacConfig><Attributes>Store</Attributes><Rules><TraceRouteTriggerRule>"
                    + "<TriggerEvent>[PC Properties].[ClientSerialNumber]</TriggerEvent><OutputElementName>Route</OutputElementName>"
                    + "<Timeout>PT5S</Timeout><TargetHost>127.0.0.1</TargetHost></TraceRouteTriggerRule></Rules></TraceRoutePacConfig>]]></plugin></configurationSet>"));
                using (fixture.StartCenter())
                {
                    ComponentManager manager = startAgent(fixture);
                    try
                    {
                        // The trace's output, or its error where tracert can't run, comes from Trace Route's
                        // configuration (115).
                        Assert.IsTrue(CenterFixture.WaitFor(() => fixture.ReadCenterFile(Path.Combine("data", "1.txt")).Contains("\t115\t"), TimeSpan.FromSeconds(20)));
                    }
                    finally
                    {
                        manager.Shutdown();
                    }
                }
            }
        }

        private static ComponentManager startAgent(CenterFixture fixture)
        {
            // The configuration is passed as an XML string. After Startup, callers reach the agent
            // through GetInstance and must call Shutdown.
            var manager = new ComponentManager(fixture.ComponentConfiguration(ShortIntervals), null, null);
            manager.Startup();
            return manager;
        }
    }
}
