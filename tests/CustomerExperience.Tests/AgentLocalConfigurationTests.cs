/*
 * Builds AgentLocalConfiguration from name and value pairs in ArgumentsConfiguration, and checks
 * which values it parses, trims, defaults or refuses. It then checks how Apply merges a center
 * AgentConfiguration and a ConfigurationSet into it. The one-time setup initializes AgentContext
 * with one temp directory before any test builds a configuration. The set helper varies only the
 * upload mode and the use-specified-mode-only flag, and these decide which upload configuration
 * Apply creates.
 */
using System;
using System.IO;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Agent;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.CustomerExperience.Common.Metadata;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// The agent's settings from its component configuration, and what the center's configuration
    /// changes in them.
    /// </summary>
    [TestFixture]
    public class AgentLocalConfigurationTests
    {
        [OneTimeSetUp]
        public void InitializeAgentContext()
        {
            // The same fixed-name directory serves all three AgentContext paths, so repeated runs
            // share it.
            string directory = Path.Combine(Path.GetTempPath(), "ce-tests-context");
            AgentContext.Initialize(directory, directory, directory, AgentDataOperationMode.Full);
        }

        [Test]
        public void UnreadableSettingsAreRefusedAndAnUnknownAccountSystemFallsBackToQuareviaIc()
        {
            // Construction throws InvalidOperationException for a port that is not a number, an
            // interval that is not a TimeSpan, an empty center address, and a number that matches
            // no AccountSystem member.
            Assert.Throws<InvalidOperationException>(() => new AgentLocalConfiguration(new ArgumentsConfiguration("ce-center-port", "port")));
            Assert.Throws<InvalidOperationException>(() => new AgentLocalConfiguration(new ArgumentsConfiguration("processing-interval", "soon")));
            Assert.Throws<InvalidOperationException>(() => new AgentLocalConfiguration(new ArgumentsConfiguration("ce-center-address", "")));
            Assert.Throws<InvalidOperationException>(() => new AgentLocalConfiguration(new ArgumentsConfiguration("account-system", "99")), "a number that is no account system");

            // The text Unknown does not throw; it maps to AccountSystem.ZALLABEX. Case does not
            // matter in the next line, where fqdn becomes FQDN, and the address is trimmed of its
            // spaces.
            Assert.AreEqual(AccountSystem.ZALLABEX, new AgentLocalConfiguration(new ArgumentsConfiguration("account-system", "Unknown")).AccountSystem);
            var configuration = new AgentLocalConfiguration(new ArgumentsConfiguration("account-system", "fqdn", "ce-center-address", " 127.0.0.1 "));
            Assert.AreEqual(AccountSystem.FQDN, configuration.AccountSystem);
            Assert.AreEqual("127.0.0.1", configuration.CECenterAddress);
            // No interval is given here, so the data request polling interval falls back to 20
            // seconds.
            Assert.AreEqual(TimeSpan.FromSeconds(20), configuration.DataRequestPollingInterval);
        }

        [Test]
        public void CenterIntervalsReplaceTheLocalOnesAndItsSetChoosesTheUploadMechanism()
        {
            // Local values before the center is applied: processing every 3 s and start attempts
            // every 7 s.
            var configuration = new AgentLocalConfiguration(new ArgumentsConfiguration("processing-interval", "00:00:03", "start-attempts-interval", "00:00:07"));
            var center = new CenterConfiguration
            {
                AgentProcessingInterval = TimeSpan.FromSeconds(30),
                AgentDataRequestPollingInterval = TimeSpan.FromMinutes(2),
                BitsExternalUploadUrl = "https://127.0.0.1/bits",
                BitsUsageThresholdBytes = 4096,
            };

            // CeFTS, without insisting on it. The center replaces 3 s with 30 s and the polling
            // interval with 2 minutes, and the upload mode becomes FTSAndBITS with the center's
            // 4096-byte threshold.
            configuration.Apply(new AgentConfiguration(center), set(BinaryDataUploadMode.CeFTS, false));
            Assert.AreEqual(TimeSpan.FromSeconds(30), configuration.ProcessingInterval);
            Assert.AreEqual(TimeSpan.FromMinutes(2), configuration.DataRequestPollingInterval);
            Assert.AreEqual(TimeSpan.FromSeconds(7), configuration.DataCollectionStartAttemptsInterval, "not a center setting");
            Assert.AreEqual(BinaryDataUploadMode.FTSAndBITS, configuration.AgentFtsConfiguration.UploadMode, "both, unless the set insists on its mode");
            Assert.AreEqual(4096, configuration.AgentFtsConfiguration.BitsUsageThresholdBytes);
            StringAssert.EndsWith("BitsJobsFiles", configuration.AgentFtsConfiguration.TemporaryDirectory);

            // BITS with useSpecifiedUploadModeOnly set to true yields an AgentBitsConfiguration,
            // which carries the center's BitsExternalUploadUrl.
            configuration.Apply(new AgentConfiguration(center), set(BinaryDataUploadMode.BITS, true));
            var bits = (AgentBitsConfiguration)configuration.AgentFtsConfiguration;
            Assert.AreEqual("https://127.0.0.1/bits", bits.UploadUrl);

            // CeFTS, insisted on alone, makes Apply throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => configuration.Apply(new AgentConfiguration(center), set(BinaryDataUploadMode.CeFTS, true)),
                "the file transfer service alone is no mode the agent uploads with");
        }

        private static ConfigurationSet set(BinaryDataUploadMode mode, bool useSpecifiedUploadModeOnly)
        {
            // Only the mode and the last flag vary between calls; the id, name, operation mode,
            // empty time frames and 64 stay fixed.
            return new ConfigurationSet(new ConfigurationSetData(1, "Set", AgentOperationMode.Permanently, new DayTimeFrameCollection(), mode, 64, useSpecifiedUploadModeOnly));
        }
    }
}
