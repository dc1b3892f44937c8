/*
 * Packs files from two folders into one flat archive, then extracts it to check what it holds.
 * SetUp creates folders one and two under a fresh temporary root. TearDown removes the whole tree,
 * including the archive and the extracted files.
 */
namespace Framework.Tests.Core
{
    using System.IO;
    using System.Linq;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>Packing collected files into an archive and extracting an update package.</summary>
    [TestFixture]
    public class ZipperTests
    {
        private string _root;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(_root, "one"));
            Directory.CreateDirectory(Path.Combine(_root, "two"));
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void FlatArchiveHoldsEachFileNameOnce()
        {
            File.WriteAllText(Path.Combine(_root, "one", "app.log"), "first");
            File.WriteAllText(Path.Combine(_root, "two", "app.log"), "second");
            File.WriteAllText(Path.Combine(_root, "two", "other.log"), "third");
            var files = new FileSystemInfo[]
            {
                new FileInfo(Path.Combine(_root, "one", "app.log")),
                new FileInfo(Path.Combine(_root, "two", "app.log")),
                new FileInfo(Path.Combine(_root, "two", "other.log")),
            };
            string zipPath = Path.Combine(_root, "logs.zip");

            // Two files share the name app.log. The expected return lists only the first of them
            // and other.log, so a later file whose name is already packed is left out and not
            // returned. ToArray runs the returned sequence before the archive is opened.
            var zipped = Zipper.ZipFromFlatListToFile(zipPath, files, false, false).ToArray();
            using (FileStream zip = File.OpenRead(zipPath))
            {
                // Without folders in the archive both entries land directly in out. There app.log
                // must hold "first", the content from folder one.
                Zipper.UnzipToDirectory(zip, Path.Combine(_root, "out"), null);
            }

            Assert.That(zipped, Is.EqualTo(new[] { files[0], files[2] }));
            Assert.That(File.ReadAllText(Path.Combine(_root, "out", "app.log")), Is.EqualTo("first"));
            Assert.That(File.ReadAllText(Path.Combine(_root, "out", "other.log")), Is.EqualTo("third"));
        }
    }
}
