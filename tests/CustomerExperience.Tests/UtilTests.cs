/*
 * Exercises Util's archive, hash and type-name helpers in a temporary folder made for each test.
 * Archives are read back with SharpZipLib to check entry names and contents, MD5 digests from a
 * stream and from a file are compared with the same hex string, and a version-free type name is
 * resolved again with Type.GetType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;

using NUnit.Framework;

using QUAREVIA.CustomerExperience.Common;

namespace CustomerExperience.Tests
{
    /// <summary>
    /// The common helpers the plug-ins and the agent launcher use: archives of collected files,
    /// hashes of update packages and files, and version-free type names.
    /// </summary>
    [TestFixture]
    public class UtilTests
    {
        private string _root;

        [SetUp]
        public void CreateFolder()
        {
            _root = Path.Combine(Path.GetTempPath(), "ce-util-" + Guid.NewGuid().ToString("N"));
            // Creates the Last/Sub tree that the archive test uses as its root and subfolder.
            Directory.CreateDirectory(Path.Combine(_root, "Last", "Sub"));
        }

        [TearDown]
        public void DeleteFolder()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void CompressedFilesAreNamedRelativeToTheRootAndOutsidersByTheirName()
        {
            string last = Path.Combine(_root, "Last");
            string inner = write(Path.Combine(last, "Sub", "a.ini"), "[Section]\nKey=1");
            string list = write(Path.Combine(last, "FileList.txt"), "a.ini");
            string outside = write(Path.Combine(_root, "other.txt"), "outside");

            // The second argument is the root: files under it are named relative to it, and files
            // outside it by their file name alone.
            byte[] archive = Util.CompressFiles(new[] { new FileInfo(inner), new FileInfo(list), new FileInfo(outside) }, last);

            var entries = new Dictionary<string, string>();
            using (var zip = new ZipFile(new MemoryStream(archive)))
            {
                // ZipFile enumerates untyped entries, hence the Cast.
                foreach (ZipEntry entry in zip.Cast<ZipEntry>())
                {
                    using (var reader = new StreamReader(zip.GetInputStream(entry)))
                    {
                        // Add throws on a duplicate key, so this also shows that no two files got
                        // the same entry name.
                        entries.Add(entry.Name, reader.ReadToEnd());
                    }
                }
            }

            // Entry names use forward slashes whatever the platform's separator is.
            CollectionAssert.AreEquivalent(new[] { "Sub/a.ini", "FileList.txt", "other.txt" }, entries.Keys);
            Assert.AreEqual("[Section]\nKey=1", entries["Sub/a.ini"]);
            Assert.AreEqual("outside", entries["other.txt"]);
        }

        [Test]
        public void CompressingAMissingFileFails()
        {
            // A missing file raises FileNotFoundException; it is not skipped.
            Assert.Throws<FileNotFoundException>(() => Util.CompressFiles(new[] { new FileInfo(Path.Combine(_root, "missing.txt")) }, _root));
        }

        [Test]
        public void HashesAreMd5InUpperCaseHexAndAnUnreadableFileHasNone()
        {
            // The stream form and the file form give the same upper-case hex digest for the same
            // bytes.
            Assert.AreEqual("900150983CD24FB0D6963F7D28E17F72", Util.ComputeMd5Hash(new MemoryStream(Encoding.ASCII.GetBytes("abc"))));
            Assert.AreEqual("900150983CD24FB0D6963F7D28E17F72", Util.TryComputeMd5Hash(write(Path.Combine(_root, "abc.txt"), "abc")));
            // The Try form returns null for a missing file instead of throwing.
            Assert.IsNull(Util.TryComputeMd5Hash(Path.Combine(_root, "missing.txt")));
        }

        [Test]
        public void VersionFreeTypeNameFindsTheTypeAgain()
        {
            string name = Util.GetNonstrictAssemblyQualifiedName(typeof(DayTimeFrameCollection));

            // Only the full type name and the simple assembly name remain, with no version,
            // culture or public key token.
            Assert.AreEqual("QUAREVIA.CustomerExperience.Common.DayTimeFrameCollection, QUAREVIA.CustomerExperience.Common", name);
            // Type.GetType resolves the short name to the type that is already loaded.
            Assert.AreSame(typeof(DayTimeFrameCollection), Type.GetType(name));
        }

        private static string write(string file, string text)
        {
            File.WriteAllText(file, text);
            // Returns the path so the call can be nested inside FileInfo or hash calls.
            return file;
        }
    }
}
