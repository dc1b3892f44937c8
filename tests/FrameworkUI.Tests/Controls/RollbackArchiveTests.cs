/*
 * Exercises RollbackArchive<T> as a linear history with a current position. Save puts a state
 * after the current one and drops any states beyond it. Undo and Redo move the position. The
 * capacity given to the constructor limits the count by dropping the oldest state. Each change
 * raises Changed.
 */
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Utility.Miscellaneous;

namespace FrameworkUI.Tests.Controls
{
    /// <summary>
    /// The undo/redo history of the visual parameters dialog: saving after an undo drops the
    /// redo states, and the history is capped by dropping the oldest state.
    /// </summary>
    [TestFixture]
    public class RollbackArchiveTests
    {
        [Test]
        public void UndoAndRedoWalkTheSavedStates()
        {
            var archive = new RollbackArchive<string>(10);
            archive.Save("a");
            archive.Save("b");
            archive.Save("c");

            archive.Undo();
            archive.Undo();
            // After three saves and two undos, the position is on the first state, so only redo
            // remains possible.
            Assert.AreEqual("a", archive.Current);
            Assert.IsFalse(archive.CanUndo);
            Assert.IsTrue(archive.CanRedo);

            archive.Redo();
            Assert.AreEqual("b", archive.Current);
        }

        [Test]
        public void SavingAfterUndoDiscardsTheRedoStates()
        {
            var archive = new RollbackArchive<string>(10);
            archive.Save("a");
            archive.Save("b");
            archive.Undo();

            // Drops "b", so the history becomes "a", "x".
            archive.Save("x");

            Assert.AreEqual("x", archive.Current);
            Assert.IsFalse(archive.CanRedo);
            archive.Undo();
            Assert.AreEqual("a", archive.Current);
        }

        [Test]
        public void OldestStateIsDroppedBeyondTheMaximum()
        {
            var archive = new RollbackArchive<int>(3);
            for (int i = 1; i <= 5; i++)
                archive.Save(i);

            // Saving 1 to 5 with a capacity of 3 keeps 3, 4 and 5. Two undos reach 3, the oldest
            // state kept.
            Assert.AreEqual(3, archive.Count);
            archive.Undo();
            archive.Undo();
            Assert.AreEqual(3, archive.Current);
            Assert.IsFalse(archive.CanUndo);
        }

        [Test]
        public void EveryChangeIsReportedAndClearEmptiesTheHistory()
        {
            var archive = new RollbackArchive<string>(5);
            int changes = 0;
            archive.Changed += (sender, e) => changes++;

            archive.Save("a");
            archive.Save("b");
            archive.Undo();
            archive.Redo();
            archive.Clear();

            // Two saves, one undo, one redo and one clear raise Changed once each, five times in
            // all.
            Assert.AreEqual(5, changes);
            // After Clear, Current is the type's default, which is null for string.
            Assert.IsNull(archive.Current);
            Assert.IsFalse(archive.CanUndo);
            Assert.IsFalse(archive.CanRedo);
        }
    }
}
