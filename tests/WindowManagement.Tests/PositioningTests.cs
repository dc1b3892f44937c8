/*
 * Places forms at bounds measured from the primary screen's working area, asks a positioning
 * manager to correct them and checks the Location each form ends up with. Three routes are used:
 * WindowPositioningHelper, which corrects a WindowFrame when it is shown after Initialize, the
 * manager held by WindowManager.Instance, and new PositioningManager instances. A group correction
 * shifts all its forms by one shared offset. Every form made is kept in _forms so that TearDown
 * can close and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.Gadgets;
using QUAREVIA.Framework.UI.WindowManagement;
using QUAREVIA.Framework.UI.WindowManagement.WindowPositioning;

namespace WindowManagement.Tests
{
    /// <summary>
    /// Window positioning (092, started through 130's helper): windows that left every screen's
    /// working area are moved back, alone or as a group.
    /// </summary>
    [TestFixture]
    public class PositioningTests
    {
        private Rectangle _screen;
        /// <summary>
        /// Forms are tracked here rather than through Application.OpenForms because most of them
        /// are never shown.
        /// </summary>
        private readonly List<Form> _forms = new List<Form>();

        [SetUp]
        public void SetUp()
        {
            _screen = Screen.PrimaryScreen.WorkingArea;
        }

        [TearDown]
        public void TearDown()
        {
            // Runs after every test, including tests that never called Initialize.
            WindowPositioningHelper.Shutdown();
            foreach (Form form in _forms)
            {
                form.Close();
                form.Dispose();
            }
            _forms.Clear();
        }

        [Test]
        public void FrameShownLeftOfTheScreenIsBroughtBackToItsEdge()
        {
            // Initialize has to come before Show; the frame starts 1000 pixels left of the working
            // area, and only X changes, to the left edge, while Y keeps Top + 100.
            WindowPositioningHelper.Initialize();
            var frame = new WindowFrame { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(_screen.Left - 1000, _screen.Top + 100, 300, 200) };
            _forms.Add(frame);

            frame.Show();
            Application.DoEvents();

            Assert.AreEqual(new Point(_screen.Left, _screen.Top + 100), frame.Location);
        }

        [Test]
        public void WindowWhoseCaptionStripStillMeetsTheScreenStays()
        {
            // The strip tested is the caption less 35 pixels at each end: here 40 - 35 = 5 pixels
            // of it are on the screen.
            Form window = form(new Rectangle(_screen.Left - 300 + 40, _screen.Top + 100, 300, 200));

            // The window is 300 wide at Left - 260, so its caption reaches Left + 40; the strip
            // therefore ends at Left + 5, still on the screen, and the window keeps its place.
            new PositioningManager().CorrectPosition(window);

            Assert.AreEqual(new Point(_screen.Left - 260, _screen.Top + 100), window.Location);
        }

        [Test]
        public void WindowRightOfTheScreenComesBackWhole()
        {
            Form window = form(new Rectangle(_screen.Right + 500, _screen.Top + 100, 300, 200));

            // A window wholly past the right edge is moved until its right side meets that edge:
            // with a width of 300, Right + 500 becomes Right - 300.
            WindowManager.Instance.PositioningManager.CorrectPosition(window);

            Assert.AreEqual(new Point(_screen.Right - 300, _screen.Top + 100), window.Location);
        }

        [Test]
        public void GroupMovesByTheSmallestOffsetOfItsMembers()
        {
            // Both off the right edge: the second is 100 pixels further out than the first.
            Form first = form(new Rectangle(_screen.Right + 50, _screen.Top + 100, 300, 200));
            Form second = form(new Rectangle(_screen.Right + 350, _screen.Top + 100, 300, 200));
            var manager = new PositioningManager();

            // Worked offsets: the first window needs -350 (Right + 50 to Right - 300) and the
            // second needs -650; the group moves by the smaller, -350, which brings the second
            // from Right + 350 to Right.
            manager.CorrectPosition(new List<Form> { first, second });

            Assert.AreEqual(new Point(_screen.Right - 300, _screen.Top + 100), first.Location);
            Assert.AreEqual(new Point(_screen.Right, _screen.Top + 100), second.Location, "the group keeps its shape");

            // Now the first is on the screen: its zero offset wins and nothing moves.
            second.Left = _screen.Right + 1000;
            // The first window now needs an offset of zero, the smallest in the group, so the
            // second window stays where it is.
            manager.CorrectPosition(new List<Form> { first, second });
            Assert.AreEqual(_screen.Right + 1000, second.Left);
        }

        [Test]
        public void NothingMovesUntilEverySuspendIsResumed()
        {
            Form window = form(new Rectangle(_screen.Right + 500, _screen.Top + 100, 300, 200));
            var manager = new PositioningManager();

            // Suspend is counted: after two suspends and only one resume, CorrectPosition leaves
            // the window at Right + 500.
            manager.Suspend();
            manager.Suspend();
            manager.Resume();
            manager.CorrectPosition(window);
            Assert.AreEqual(_screen.Right + 500, window.Left);

            manager.Resume();
            manager.CorrectPosition(window);
            // The second resume lets the correction run again: Right + 500 becomes Right - 300,
            // and one more Resume with no suspend left throws InvalidOperationException.
            Assert.AreEqual(_screen.Right - 300, window.Left);
            Assert.Throws<InvalidOperationException>(manager.Resume);
        }

        private Form form(Rectangle bounds)
        {
            // A manual start position keeps the given bounds; the form is never shown.
            var window = new Form { StartPosition = FormStartPosition.Manual, Bounds = bounds, ShowInTaskbar = false };
            _forms.Add(window);
            return window;
        }
    }
}
