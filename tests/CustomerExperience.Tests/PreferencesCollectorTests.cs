/*
 * Drives the preferences collector's internal DataManager through reflection against a temporary
 * private folder. Each call to GetData counts as one run, and comparing the ini entries of
 * successive runs shows that the manager keeps a snapshot between them. Before each test a new
 * temporary root becomes the AgentContext's folders, and the root is deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// What the preferences collector reports of the client's private folder on each run: the ini
    /// entries that changed since the last run, leaving out volatile ones and default values.
    /// </summary>
    [TestFixture]
    public class PreferencesCollectorTests
    {
        private string _root;

        [SetUp]
        public void InitializeAgentContext()
        {
            // A GUID name keeps each test's snapshot separate from every other run.
            _root = Path.Combine(Path.GetTempPath(), "ce-prefs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(_root, "private"));
            // All three AgentContext paths point at the same temporary root, with Full as the data
            // operation mode.
            AgentContext.Initialize(_root, _root, _root, AgentDataOperationMode.Full);
        }

        [TearDown]
        public void DeleteFolder()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void OnlyChangedIniEntriesAreReportedWithoutVolatileOnesAndDefaults()
        {
            string ini = Path.Combine(_root, "private", "a.ini");
            // V is declared volatile below, and D's value starts with "~"; the first assertion
            // shows that both are left out while K is reported.
            File.WriteAllText(ini, "[S]\nK=1\nV=10:00\nD=~5\n");
            // Volatile entries are named as [file].[section].[key].
            var configuration = new ZALLABEXPreferencesCollectorPluginConfiguration { VolatileDataInIniFiles = "[a.ini].[S].[V]" };
            object manager = createDataManager(configuration);

            string[] first = iniEntries(manager);
            CollectionAssert.AreEquivalent(new[] { "[a.ini].[S].[K]=1" }, first, "a volatile entry and a default value are left out");

            File.WriteAllText(ini, "[S]\nK=1\nV=11:00\nD=~5\n");
            // Only V changed, and K matches the stored snapshot, so the run reports nothing.
            CollectionAssert.IsEmpty(iniEntries(manager), "nothing changed but the volatile entry");

            File.WriteAllText(ini, "[S]\nK=2\nV=11:00\nD=~5\n");
            // Once K changes it is reported again, with its new value.
            CollectionAssert.AreEquivalent(new[] { "[a.ini].[S].[K]=2" }, iniEntries(manager));
        }

        [Test]
        public void TwoPrivateFoldersKeepSeparateSnapshots()
        {
            var configuration = new ZALLABEXPreferencesCollectorPluginConfiguration();
            object first = createDataManager(configuration);
            // A second manager over a different folder, which is not created.
            object second = createDataManager(configuration, Path.Combine(_root, "private2"));

            PropertyInfo lastPath = first.GetType().GetProperty("LastPath", BindingFlags.NonPublic | BindingFlags.Instance);
            // LastPath is non-public; the differing values show that each folder gets its own
            // snapshot location.
            Assert.AreNotEqual(lastPath.GetValue(first), lastPath.GetValue(second));
        }

        private object createDataManager(ZALLABEXPreferencesCollectorConfigurationBase configuration, string privatePath = null)
        {
            BaseComponent component = ComponentRegister.GetAgentComponent((int)AgentComponentID.ZallabexPreferencesCollector, true);
            // DataManager is internal, so it is loaded by name from the plug-in assembly; the true
            // argument makes GetType throw if the name is wrong.
            Type type = typeof(ZALLABEXPreferencesCollectorImpl).Assembly.GetType("QUAREVIA.CustomerExperience.Plugins.ZALLABEXPreferencesCollector.DataManager", true);
            // Calls the non-public constructor with the configuration, the component and the
            // private folder path.
            return Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { configuration, component, privatePath ?? Path.Combine(_root, "private") }, null);
        }

        /// <summary>
        /// The ini entries of a run as "entry=value", the component name taken off; the archive of
        /// binary files is left out.
        /// </summary>
        private static string[] iniEntries(object manager)
        {
            var data = (IEnumerable<KeyValuePair<string, object>>)manager.GetType().GetMethod("GetData").Invoke(manager, null);
            // The keys carry the component name in front of "[a.ini]"; Substring from that index
            // removes it, so every non-binary key here is expected to contain "[a.ini]".
            return data.Where(element => !(element.Value is byte[]))
                .Select(element => element.Key.Substring(element.Key.IndexOf("[a.ini]", StringComparison.Ordinal)) + "=" + element.Value)
                .ToArray();
        }
    }
}
