/*
 * Checks symbol entry autosuggest against files in a per-test temporary directory. The test writes
 * a semicolon-separated symbol file and a recent-symbols file, builds a SymbolAutosuggestManager
 * over them, and asks for suggestions for typed text and for empty text. Adding a recent symbol
 * must put it first in both the suggestions and the rewritten recent file. Each query's task is
 * started by hand and then waited on through Result.
 */
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;

namespace MarketUI.Tests
{
    /// <summary>
    /// Symbol entry autosuggest (077): suggestions come from the symbol file and the list of recent
    /// symbols, which is kept in its file.
    /// </summary>
    [TestFixture]
    public class SymbolAutosuggestTests
    {
        private string _directory;

        [SetUp]
        public void SetUp()
        {
            // GetRandomFileName gives each test its own directory, which TearDown deletes with its
            // contents.
            _directory = Path.Combine(Path.GetTempPath(), "MarketUI.Tests." + Path.GetRandomFileName());
            Directory.CreateDirectory(_directory);
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(_directory, true);
        }

        [Test]
        public void SuggestionsMatchTheTypedWordsAndRecentSymbolsComeFirst()
        {
            string symbolFile = Path.Combine(_directory, "SugSymbols.csv");
            // The first line is the header, and each following line is a full symbol, a
            // description and a suffix separated by semicolons.
            File.WriteAllLines(symbolFile, new[]
            {
                "Symbol;Description;Symbol Suffix",
                "F.US.CLE;Crude Oil (Globex);CLE",
                "F.US.GCE;Gold (Globex);GCE",
                "F.US.QM;Crude Oil E-mini;QM",
            });
            string mruFile = Path.Combine(_directory, "MruSymbols.txt");
            File.WriteAllLines(mruFile, new[] { "F.US.EPZ6" });

            var manager = new SymbolAutosuggestManager(mruFile, symbolFile);
            Assert.IsTrue(manager.Available);

            // Lower-case "crude" matches the two Crude Oil descriptions and not Gold. Each item
            // reads suffix, description, then the full symbol in parentheses.
            string[] crude = suggest(manager, "crude");
            // AreEquivalent leaves the order of the two matches unchecked.
            CollectionAssert.AreEquivalent(new[] { "CLE - Crude Oil (Globex) (F.US.CLE)", "QM - Crude Oil E-mini (F.US.QM)" }, crude);

            // Adding GCE puts it ahead of EPZ6, which came from the file.
            manager.AddMruItem("F.US.GCE");
            // Empty text gives the recent symbols as bare full symbols, most recent first.
            string[] recent = suggest(manager, "");
            Assert.AreEqual("F.US.GCE", recent[0]);
            Assert.AreEqual("F.US.EPZ6", recent[1]);
            // The recent list is saved most recent first.
            Assert.AreEqual(new[] { "F.US.GCE", "F.US.EPZ6" }, File.ReadAllLines(mruFile));
        }

        private static string[] suggest(SymbolAutosuggestManager manager, string text)
        {
            // The returned task is not started yet, so Start must be called before Result, which
            // then blocks until the suggestions are ready.
            var task = manager.GetAutosuggestItemsAsync(text, CancellationToken.None);
            task.Start();
            return task.Result.Select(item => item.DisplayText).ToArray();
        }
    }
}
