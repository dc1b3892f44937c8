/*
 * Tests finding files by masks. SetUp builds a temporary tree: top.ini directly in private,
 * deep.ini two folders further down in a/b, and skip.txt in a. Each test expects only the two .ini
 * files. One test uses a ** folder mask. The other uses a macro that expands to two folders,
 * supplied by a small primitive registered with a MacroInterpreter.
 */
namespace Framework.Tests.Core
{
    using System;
    using System.IO;
    using System.Linq;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// File masks with macros, as the support tools use them to find the log and settings files
    /// they collect.
    /// </summary>
    [TestFixture]
    public class PathUtilTests
    {
        private string _root;

        [SetUp]
        public void SetUp()
        {
            _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(_root, "private", "a", "b"));
            File.WriteAllText(Path.Combine(_root, "private", "top.ini"), "");
            File.WriteAllText(Path.Combine(_root, "private", "a", "b", "deep.ini"), "");
            File.WriteAllText(Path.Combine(_root, "private", "a", "skip.txt"), "");
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void DoubleStarMatchesFoldersOfAnyDepth()
        {
            // No interpreter is needed, as the mask holds no macro; ** must match no folder at all
            // (top.ini) as well as two (a/b/deep.ini).
            string[] files = PathUtil.GetFilesByPathsWithMask(Path.Combine(_root, "private", "**", "*.ini"), null);

            Assert.That(files.Select(Path.GetFileName), Is.EquivalentTo(new[] { "top.ini", "deep.ini" }));
        }

        [Test]
        public void MacroWithSeveralValuesGivesAPathForEach()
        {
            var interpreter = new MacroInterpreter();
            interpreter.Add(new FoldersPrimitive(Path.Combine(_root, "private"), Path.Combine(_root, "private", "a", "b")));

            // The macro names section test and value folders. The primitive returns two folders,
            // which give two paths, each searched for *.ini. SectionName is "Test", so the
            // expected result needs the section to match despite the case.
            string[] files = PathUtil.GetFilesByPathsWithMask("$(test.folders)" + Path.DirectorySeparatorChar + "*.ini", interpreter);

            Assert.That(files.Select(Path.GetFileName), Is.EquivalentTo(new[] { "top.ini", "deep.ini" }));
        }

        /// <summary>
        /// Answers one section's macros with the folders given at construction; any value name
        /// other than folders throws ArgumentException.
        /// </summary>
        private sealed class FoldersPrimitive : MacroInterpreterPrimitive
        {
            private readonly string[] _folders;

            public FoldersPrimitive(params string[] folders)
            {
                _folders = folders;
            }

            public override string SectionName
            {
                get { return "Test"; }
            }

            public override string[] GetMacroValues(string valueName)
            {
                if (valueName != "folders")
                {
                    throw new ArgumentException("Unsupported macro value", "valueName");
                }
                return _folders;
            }
        }
    }
}
