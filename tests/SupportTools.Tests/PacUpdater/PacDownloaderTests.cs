/*
 * Tests PacDownloader on file URIs in a fresh temp folder, with PacUpdaterContext initialized
 * before each test and deinitialized after it. One test checks that a download replaces an older
 * target and that the reported last-modified text matches the source's write time. The other
 * checks that a missing source throws after the set attempts and leaves no target, and that an ftp
 * address is refused.
 */
namespace SupportTools.Tests.PacUpdater
{
    using System;
    using System.IO;

    using NUnit.Framework;

    using QUAREVIA.ICSupportTools.PacUpdater;

    /// <summary>
    /// The PAC updater's download of a PAC file: through a file in the client's temp folder (found
    /// through the path finder) to the save path; only file and http(s) addresses are taken.
    /// </summary>
    [TestFixture]
    public class PacDownloaderTests
    {
        private string _folder;

        [SetUp]
        public void SetUp()
        {
            PacUpdaterContext.Initialize();
            _folder = Path.Combine(Path.GetTempPath(), "PacDownloaderTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
        }

        [TearDown]
        public void TearDown()
        {
            // The context is deinitialized before the folder holding the test files is deleted.
            PacUpdaterContext.Deinitialize();
            Directory.Delete(_folder, true);
        }

        [Test]
        public void PacIsDownloadedOverAnOlderCopy()
        {
            string source = Path.Combine(_folder, "source.pac");
            // The target lies in a subfolder made beforehand, and already holds older text that
            // the download must replace.
            string target = Path.Combine(_folder, "pacs", "layout.pac");
            File.WriteAllText(source, "new pac");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, "old pac");

            new PacDownloader().DownloadPac(new Uri(source), target);

            Assert.AreEqual("new pac", File.ReadAllText(target));
            // The last-modified value is compared as text down to milliseconds, in the format
            // given here.
            Assert.AreEqual(File.GetLastWriteTime(source).ToString("yyyy-MM-dd HH:mm:ss.fff"),
                            new PacDownloader().GetPacLastModifiedDateTime(new Uri(source)));
        }

        [Test]
        public void MissingPacFailsAfterEveryAttemptAndOtherSchemesAreRefused()
        {
            // AttemptCount sets how many tries are made before PacDownloadFailedException; here it
            // is two.
            var downloader = new PacDownloader { AttemptCount = 2 };
            string target = Path.Combine(_folder, "layout.pac");

            Assert.Throws<PacDownloadFailedException>(() => downloader.DownloadPac(new Uri(Path.Combine(_folder, "missing.pac")), target));
            // A failed download leaves no file at the save path.
            Assert.IsFalse(File.Exists(target));
            // An ftp URI is rejected with UnsupportedUriException rather than a download failure.
            Assert.Throws<UnsupportedUriException>(() => downloader.DownloadPac(new Uri("ftp://127.0.0.1/layout.pac"), target));
        }
    }
}
