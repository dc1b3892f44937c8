/*
 * Exercises agent plug-ins on data requests, first checking that a crash dump retriever which
 * unpacks gzip files skips a dump on a later scan once it has been collected. The second test
 * seeds a fixture center with agent intervals and one issued file-manager request, starts the
 * center and a component manager, then waits for the request status to change. It then checks the
 * stored element and the uploaded zip. All tests share one agent context, initialized once before
 * any of them runs.
 */
using System;
using System.IO;
using System.Linq;

using ICSharpCode.SharpZipLib.Zip;
using NUnit.Framework;

using QUAREVIA.CustomerExperience.Agent;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Plugins.CrashDumpCollector;
using QUAREVIA.Framework.Core.Components;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// The plug-ins of QUAREVIA.CustomerExperience.Plugins, found by the component register and
    /// run by the agent when the center issues a data request.
    /// </summary>
    [TestFixture]
    public class PluginDataRequestTests
    {
        [OneTimeSetUp]
        public void InitializeAgentContext()
        {
            // One temporary directory is passed for all three path arguments, with full data
            // operation mode.
            string directory = Path.Combine(Path.GetTempPath(), "ce-tests-context");
            AgentContext.Initialize(directory, directory, directory, AgentDataOperationMode.Full);
        }

        [Test]
        public void AGzippedCrashDumpUnpackedForTheZipIsNotCollectedAgain()
        {
            // A GUID-named folder keeps runs apart, so each starts with no dumps and no processed
            // list.
            string dumps = Path.Combine(Path.GetTempPath(), "ce-gz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dumps);
            // A three-byte gzip gives exactly one file matching the mask below.
            using (var gz = new System.IO.Compression.GZipStream(File.Create(Path.Combine(dumps, "strc_1.dmp.gz")), System.IO.Compression.CompressionMode.Compress))
                gz.Write(new byte[] { 1, 2, 3 }, 0, 3);
            // The processed list lives inside the test folder, so it starts absent and is removed
            // with it.
            var configuration = new CrashDumpRetrieverConfiguration { UnzipGzFilesBeforeZip = true, ProcessedCrashDumpsListFilePath = Path.Combine(dumps, "processed.xml") };
            string mask = Path.Combine(dumps, "*.gz");

            // The first retriever collects the single dump and records it in the processed list.
            Assert.AreEqual(1, new CrashDumpRetriever(configuration, false).CollectAndZipFilesByMask(mask, string.Empty).ResultFiles.Count);
            // A new instance returns nothing, so the skip comes from the list file rather than
            // from state in the first retriever.
            Assert.AreEqual(0, new CrashDumpRetriever(configuration, false).CollectAndZipFilesByMask(mask, string.Empty).ResultFiles.Count, "the next scan skips it");
            // Reached only when both assertions pass; a failure leaves the folder behind.
            Directory.Delete(dumps, true);
        }

        [Test]
        public void FileManagerCollectsTheRequestedFilesIntoOneZipStoredAtTheCenter()
        {
            using (var fixture = new CenterFixture())
            {
                string logs = Path.Combine(fixture.Root, "logs");
                Directory.CreateDirectory(logs);
                File.WriteAllText(Path.Combine(logs, "client.log"), "started");
                File.WriteAllText(Path.Combine(logs, "notes.txt"), "not a log");
                // One-second processing and polling intervals let the agent pick up the request
                // well within the twenty-second wait.
                File.WriteAllText(Path.Combine(fixture.CenterDirectory, "agent-configuration.txt"),
                    "AgentProcessingInterval=00:00:01\nAgentDataRequestPollingInterval=00:00:01\nAgentConfigurationRenewalInterval=00:01:00\n");
                // The mask matches only *.log, so notes.txt is a control that must stay out of the
                // zip.
                string configuration = "<FileManagerCollectFilesDataRequestConfiguration><FileLocationsAndMasks>"
                    + Path.Combine(logs, "*.log") + "</FileLocationsAndMasks></FileManagerCollectFilesDataRequestConfiguration>";
                // A tab-separated request row for the file-manager component whose status starts
                // as Issued, which the wait below watches for.
                File.WriteAllText(Path.Combine(fixture.CenterDirectory, "data-requests.txt"),
                    "7\t1\t" + (int)AgentComponentID.FileManager + "\t1\tIssued\t" + configuration + "\n");

                using (fixture.StartCenter())
                {
                    var manager = new ComponentManager(fixture.ComponentConfiguration(string.Empty), null, null);
                    manager.Startup();
                    try
                    {
                        // The center rewrites the file in place, so an empty read is a write in progress.
                        Assert.IsTrue(CenterFixture.WaitFor(() =>
                        {
                            string requests = fixture.ReadCenterFile("data-requests.txt");
                            return requests.Length > 0 && !requests.Contains("Issued");
                        }, TimeSpan.FromSeconds(20)),
                            "the agent polls the request and reports its result");
                        StringAssert.Contains("\tSuccess\t", fixture.ReadCenterFile("data-requests.txt"));

                        string stored = fixture.ReadCenterFile(Path.Combine("data", "1.txt"));
                        StringAssert.Contains("[Collect Files].[File Manager].[Collect Files]\tFlRef[", stored, "the element names the uploaded zip");
                        // Takes the reference between "FlRef[" and the next ']' and keeps only its
                        // file name, so "FlRef[dir/a.zip]" resolves to uploads/1/a.zip.
                        int start = stored.IndexOf("FlRef[", StringComparison.Ordinal) + "FlRef[".Length;
                        string zip = Path.Combine(fixture.CenterDirectory, "uploads", "1",
                            Path.GetFileName(stored.Substring(start, stored.IndexOf(']', start) - start)));
                        // The upload can finish after the element is stored, so its arrival is
                        // awaited separately.
                        Assert.IsTrue(CenterFixture.WaitFor(() => File.Exists(zip), TimeSpan.FromSeconds(10)), "the zip is uploaded to the center");
                        using (var file = new ZipFile(zip))
                        {
                            // Entries are compared by file name alone because entry names may
                            // include folders.
                            var names = file.Cast<ZipEntry>().Select(entry => Path.GetFileName(entry.Name)).ToArray();
                            CollectionAssert.Contains(names, "client.log");
                            CollectionAssert.DoesNotContain(names, "notes.txt");
                        }
                    }
                    finally
                    {
                        // Shutting down in finally stops the agent even when an assertion throws,
                        // before the center is disposed.
                        manager.Shutdown();
                    }
                }
            }
        }
    }
}
