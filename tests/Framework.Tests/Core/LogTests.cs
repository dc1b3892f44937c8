/*
 * Configures the logging wrapper from the shipped Log4NetConfig.xml, writes one message and reads
 * it back from the log folder. A second test expects a missing configuration file to be refused
 * with InvalidOperationException. Each test works in its own temporary folder. TearDown resets the
 * log4net repository of the assembly holding Log, so one test's configuration does not carry over
 * to the next.
 */
namespace Framework.Tests.Core
{
    using System;
    using System.IO;
    using System.Linq;

    using log4net;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>Logging as the programs start it: configured from Log4NetConfig.xml with a log folder.</summary>
    [TestFixture]
    public class LogTests
    {
        private string _root;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(_root);
        }

        [TearDown]
        public void TearDown()
        {
            LogManager.GetRepository(typeof(Log).Assembly).ResetConfiguration();
            Directory.Delete(_root, true);
        }

        [Test]
        public void MessagesGoToTheLogFolderGivenAtConfiguration()
        {
            string configFile = Path.Combine(_root, "Log4NetConfig.xml");
            // The configuration shipped with the framework (bin/ lies beside the parts' folders).
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "145_QUAREVIAFramework", "src", "Core", "Utility", "Log4NetConfig.xml"), configFile);
            string logDirectory = Path.Combine(_root, "log");

            Log.Configure(configFile, logDirectory);
            Log.Info("Started with {0} arguments.", 3);
            // Shutting the repository down flushes and closes the appenders; only then do the
            // files hold the message and can be read.
            LogManager.GetRepository(typeof(Log).Assembly).Shutdown();

            // All files in the folder are joined, so the check does not depend on the file name
            // the configuration chooses.
            string text = string.Concat(Directory.GetFiles(logDirectory).Select(File.ReadAllText));
            // The argument is formatted into the message, {0} becoming 3.
            Assert.That(text, Does.Contain("INFO  Started with 3 arguments."));
        }

        [Test]
        public void MissingConfigurationFileIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => Log.Configure(Path.Combine(_root, "none.xml"), _root));
        }
    }
}
