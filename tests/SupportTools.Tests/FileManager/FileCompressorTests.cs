/*
 * Drives the file manager's FileCompressor and FileDecompressor through reflection: the assembly
 * is loaded by name, each type is made with a BackgroundWorker, and Execute is called with a
 * parameters object and an empty DoWorkEventArgs. Each test gets its own temp root with a log
 * subfolder, made in SetUp and deleted with all its contents in TearDown. The compression test
 * feeds in a plain file, a gzip file and a path that does not exist, then reads the archive back
 * with SharpZipLib. The extraction test checks that Execute throws when a folder already occupies
 * the path where an entry would be written.
 */
namespace SupportTools.Tests.FileManager
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using ICSharpCode.SharpZipLib.Zip;

    using NUnit.Framework;

    using ZipFile = ICSharpCode.SharpZipLib.Zip.ZipFile;

    /// <summary>
    /// The file manager's compression of the collected files into one archive, as its backup,
    /// export and issue report run it on their worker.
    /// </summary>
    [TestFixture]
    public class FileCompressorTests
    {
        /// <summary>
        /// Per-test folder holding the inputs and the archive; compress passes it to
        /// FileCompressionParameters right after the zip path, and the expected entry names such as
        /// log/client.log are relative to it.
        /// </summary>
        private string _root;

        [SetUp]
        public void CreateFolder()
        {
            _root = Path.Combine(Path.GetTempPath(), "fm-tests-" + Guid.NewGuid().ToString("N"));
            // The log subfolder is made up front so each test can write its inputs there directly.
            Directory.CreateDirectory(Path.Combine(_root, "log"));
        }

        [TearDown]
        public void DeleteFolder()
        {
            // The recursive delete also removes the archive written inside the root.
            Directory.Delete(_root, true);
        }

        [Test]
        public void CollectedFilesGoUnderTheRootWithGzFilesUnpackedAndAReportOfEachFile()
        {
            string log = Path.Combine(_root, "log", "client.log");
            File.WriteAllText(log, "started");
            string packed = Path.Combine(_root, "log", "old.log.gz");
            // Disposing the GZipStream at the end of the using block writes the gzip trailer, so
            // the file is complete before the compressor reads it.
            using (var gz = new GZipStream(File.Create(packed), CompressionMode.Compress))
            {
                byte[] text = Encoding.ASCII.GetBytes("yesterday");
                gz.Write(text, 0, text.Length);
            }

            // This path is never created, so it is the unreadable input that the report should
            // list as Skipped.
            string missing = Path.Combine(_root, "log", "gone.log");
            string zipPath = Path.Combine(_root, "out.zip");

            // The settings list is empty, so only the three log paths are handed to the
            // compressor.
            compress(zipPath, new[] { log, packed, missing }, new string[0]);

            using (var zip = new ZipFile(zipPath))
            {
                // Backslashes are turned into slashes and a leading slash is trimmed, so the
                // assertions hold whichever separator or rooted form the entry names use.
                var names = zip.Cast<ZipEntry>().Select(entry => entry.Name.Replace('\\', '/').TrimStart('/')).ToArray();
                CollectionAssert.Contains(names, "log/client.log");
                CollectionAssert.Contains(names, "log/old.log", "a .gz file is stored unpacked, without .gz");
                // Single throws unless exactly one entry ends with old.log, so this also checks
                // that the .gz file is stored once, with its unpacked text.
                Assert.AreEqual("yesterday", read(zip, zip.Cast<ZipEntry>().Single(entry => entry.Name.EndsWith("old.log"))));
                // The report is found as the one entry whose name does not end in .log; each of
                // its lines pairs the full input path with " : Added" or " : Skipped".
                string report = read(zip, zip.Cast<ZipEntry>().Single(entry => !entry.Name.EndsWith(".log")));
                StringAssert.Contains(log + " : Added", report);
                StringAssert.Contains(missing + " : Skipped", report, "an unreadable file is skipped and reported");
            }
        }

        [Test]
        public void ExtractionFailsWhenAnEntryCanNotBeWritten()
        {
            string zipPath = Path.Combine(_root, "backup.zip");
            using (var zip = new ZipOutputStream(File.Create(zipPath)))
            {
                // Same two entries as a settings backup, each holding its own name as ASCII text.
                foreach (string name in new[] { "Private/mainfrm.sav", "Private/layout.ini" })
                {
                    zip.PutNextEntry(new ZipEntry(name));
                    byte[] text = Encoding.ASCII.GetBytes(name);
                    zip.Write(text, 0, text.Length);
                }
            }
            string target = Path.Combine(_root, "Private");
            // A folder named layout.ini sits where the second entry would be written, so writing
            // that entry fails.
            Directory.CreateDirectory(Path.Combine(target, "layout.ini"));

            Assembly fileManager = Assembly.Load("QUAREVIA.ICSupportTools.FileManager");
            Type decompressorType = fileManager.GetType("QUAREVIA.ICSupportTools.FileManager.FileDecompressor", true);
            object decompressor = Activator.CreateInstance(decompressorType, new BackgroundWorker());
            // The constructor gets the archive, the target folder and the name mainfrm.sav, in
            // that order.
            object parameters = Activator.CreateInstance(fileManager.GetType("QUAREVIA.ICSupportTools.FileManager.FileDecompressionParameters", true), zipPath, target, "mainfrm.sav");

            // MethodInfo.Invoke wraps whatever Execute throws in a TargetInvocationException, so
            // this checks only that Execute threw, not which exception it threw.
            Assert.Throws<TargetInvocationException>(() => decompressorType.GetMethod("Execute").Invoke(decompressor, new[] { parameters, new DoWorkEventArgs(null) }));
        }

        private void compress(string zipPath, string[] logFiles, string[] settingFiles)
        {
            Assembly fileManager = Assembly.Load("QUAREVIA.ICSupportTools.FileManager");
            Type compressorType = fileManager.GetType("QUAREVIA.ICSupportTools.FileManager.FileCompressor", true);
            Type parametersType = fileManager.GetType("QUAREVIA.ICSupportTools.FileManager.FileCompressionParameters", true);
            // Progress and cancellation are switched on, as BackgroundWorker.ReportProgress throws
            // InvalidOperationException when WorkerReportsProgress is false.
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            object compressor = Activator.CreateInstance(compressorType, worker);
            object parameters = Activator.CreateInstance(parametersType, zipPath, _root, logFiles, settingFiles);
            compressorType.GetMethod("Execute").Invoke(compressor, new[] { parameters, new DoWorkEventArgs(null) });
        }

        private static string read(ZipFile zip, ZipEntry entry)
        {
            // Disposing the reader closes the entry's input stream; the text is decoded with
            // StreamReader's default UTF-8.
            using (var reader = new StreamReader(zip.GetInputStream(entry)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
