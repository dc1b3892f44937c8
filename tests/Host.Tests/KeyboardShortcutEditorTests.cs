using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.HostStandIn;
using QUAREVIA.Trading.UI.KeyboardShortcuts;

namespace Host.Tests
{
    /// <summary>
    /// The keyboard shortcut editor (056) as the host creates and answers it: a key pressed in a
    /// shortcut cell goes from the editor's edit box through its presenter and events to the host,
    /// which stores a shortcut no other command has and refuses one that another command has.
    /// </summary>
    [TestFixture]
    public class KeyboardShortcutEditorTests
    {
        /// <summary>
        /// The Win32 key-down message id; pressKey sends it with the key code as wParam.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;

        private string _dataDirectory;
        private HostApplication _host;
        private HostWindow _window;

        [SetUp]
        public void SetUp()
        {
            // A fresh GUID-named folder per test keeps one test's stored shortcuts from reaching
            // the next; tear-down deletes it recursively.
            _dataDirectory = Path.Combine(Path.GetTempPath(), "Host.Tests." + Guid.NewGuid().ToString("N"));
            _host = new HostApplication(_dataDirectory);
            _host.Start();
            _window = _host.OpenComponent("AxEditorControl");
            _window.Show();
            // Pumping messages lets the shown window finish creating its controls before a test
            // looks for rows and cells.
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            _window.Close();
            _window.Dispose();
            _host.Dispose();
            Directory.Delete(_dataDirectory, true);
        }

        [Test]
        public void KeyPressedInAShortcutCellIsStoredByTheHost()
        {
            pressKey("TRI.Params.Open", Keys.F3);

            Assert.AreEqual("TRI.Params.Open = F3", storedLine("TRI.Params.Open"));
            Assert.AreEqual((uint)Keys.F3, shownShortcut("TRI.Params.Open"));
            Assert.IsEmpty(errorTooltip("TRI.Params.Open"));
        }

        [Test]
        public void KeysOfAnotherCommandAreRefusedAndTheStoredShortcutComesBack()
        {
            // Read before the key press so the whole file can be compared afterwards, not just one
            // line.
            string before = File.ReadAllText(shortcutsFileName());

            pressKey("TRI.Prefs.Open", Keys.F5);

            Assert.AreEqual(before, File.ReadAllText(shortcutsFileName()), "a refused shortcut is not stored");
            Assert.AreEqual((uint)(Keys.Control | Keys.Alt | Keys.P), shownShortcut("TRI.Prefs.Open"));
            // The host names the command by its id; the editor shows the command's own description.
            Assert.AreEqual("F5 is already assigned to Buy @ the market.", errorTooltip("TRI.Prefs.Open"));
        }

        [Test]
        public void PunctuationKeyIsShownByItsOwnName()
        {
            pressKey("TRI.Params.Reset", Keys.OemQuestion);

            Assert.AreEqual("/", ((ShortcutEditCell)findRow("TRI.Params.Reset").GetSpannedCell(1)).Control.Text);
        }

        /// <summary>
        /// Enters the command's shortcut cell and presses the key in its edit box.
        /// </summary>
        private void pressKey(string commandName, Keys key)
        {
            // Spanned cell 1 of a command's row is the shortcut cell; the assert below checks that
            // its control is the shortcut edit box.
            var cell = (ShortcutEditCell)findRow(commandName).GetSpannedCell(1);
            cell.Focus();
            Application.DoEvents();

            Control editBox = cell.Control;
            Assert.IsInstanceOf<ShortcutEditBox>(editBox);
            // The Keys value goes in wParam, e.g. F3 as 0x72, with lParam zero; PreProcessMessage
            // is called directly, so no real keyboard input is needed.
            Message message = Message.Create(editBox.Handle, WM_KEYDOWN, (IntPtr)(int)key, IntPtr.Zero);
            editBox.PreProcessMessage(ref message);
            Application.DoEvents();
        }

        private uint shownShortcut(string commandName)
        {
            var editor = (IAxEditorControl)_window.Component;
            // Single fails the test if the command is missing from the editor's list or appears
            // twice.
            return editor.GetShortcuts(false).Single(info => info.CommandName_ == commandName).Shortcut_;
        }

        private string errorTooltip(string commandName)
        {
            // A cell with no tooltip gives null, which becomes empty so the test's IsEmpty check
            // can pass.
            return findRow(commandName).GetSpannedCell(1).Tooltip ?? string.Empty;
        }

        private string storedLine(string commandName)
        {
            // The trailing space in the prefix keeps a longer command name that starts with this
            // one from matching.
            return File.ReadAllLines(shortcutsFileName()).Single(line => line.StartsWith(commandName + " ", StringComparison.Ordinal));
        }

        private string shortcutsFileName()
        {
            return Path.Combine(_host.PrivateDirectory, "KeyboardShortcuts.txt");
        }

        private Row findRow(string commandName)
        {
            var rows = new RowCollector();
            ((IEditorView)_window.Component).Control.Rows.IterateForward(rows);
            // The Tag is read with 'as string', so rows whose Tag is null or not a string are
            // passed over.
            return rows.Rows.Single(row => (row.Tag as string) == commandName);
        }

        /// <summary>
        /// Collects the grid's rows of cells.
        /// </summary>
        private sealed class RowCollector : RowIterationVisitor
        {
            public readonly List<Row> Rows = new List<Row>();

            public override void VisitRow(Row row)
            {
                Rows.Add(row);
            }
        }
    }
}
