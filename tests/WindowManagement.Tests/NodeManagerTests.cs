/*
 * Builds a NodeManager over a Factory that holds one TestFactory under the key "grid", then checks
 * the tree of pages, frames and widgets, the order of page-activation events and where new frames
 * are placed. SetUp only creates the manager and attaches three page events that append lines to a
 * shared list, so each test must call Initialize itself, with a main form only where frame
 * placement matters. Results are read back through the manager's lookups and through the fakes,
 * such as TestFrame.Widgets and TestWidget.State. TearDown shuts the manager down, then closes
 * every open form and disposes the main form if a test made one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.WindowManagement.NodeManagement;

namespace WindowManagement.Tests
{
    /// <summary>
    /// Node management (028): the tree of pages, frames and widgets an application builds through
    /// its factories, page activation and the placement of new frames.
    /// </summary>
    [TestFixture]
    public class NodeManagerTests
    {
        private NodeManager _manager;
        private Factory _factories;
        private TestFactory _grid;
        private Form _mainForm;
        /// <summary>
        /// The fixture instance and this readonly list are reused across tests, so SetUp clears it;
        /// each entry is a short "Event Page N" line, so a whole sequence can be compared at once.
        /// </summary>
        private readonly List<string> _events = new List<string>();

        [SetUp]
        public void SetUp()
        {
            _events.Clear();
            _manager = new NodeManager();
            _factories = new Factory();
            _grid = new TestFactory("grid");
            _factories.AddFactory(_grid);
            // PageNodeToDeactivate is null when no page was active before the switch, and that
            // case is recorded as "none".
            _manager.ActivePageActivation += (s, e) => _events.Add("ActivePageActivation " + e.PageNodeToActivate.Text + " from " + (e.PageNodeToDeactivate == null ? "none" : e.PageNodeToDeactivate.Text));
            _manager.PageDeactivated += (s, e) => _events.Add("PageDeactivated " + e.Node.Text);
            _manager.PageActivated += (s, e) => _events.Add("PageActivated " + e.Node.Text);
        }

        [TearDown]
        public void TearDown()
        {
            // Shutdown comes before the loop, and the loop then closes any form still open,
            // including frames the manager created and a test showed.
            _manager.Shutdown();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Close();
            }
            // Only the cascading test sets _mainForm; it is disposed here and reset to null, so a
            // later TearDown does not dispose it again.
            if (_mainForm != null)
            {
                _mainForm.Dispose();
                _mainForm = null;
            }
        }

        [Test]
        public void FrameFromAFactoryHostsAWidgetRestoredFromItsState()
        {
            _manager.Initialize(_factories, null);
            PageNode page = _manager.AddPage();

            // AddFrame picks the factory by its key, and the state string given to AddWidget
            // reaches TestFactory.DoCreateWidget, which stores it unchanged as State.
            FrameNode frame = _manager.AddFrame("grid", page);
            WidgetNode widget = _manager.AddWidget(frame, "<grid columns='3'/>");

            Assert.AreEqual("<grid columns='3'/>", ((TestWidget)widget.Widget).State);
            CollectionAssert.AreEqual(new[] { widget.Widget }, ((TestFrame)frame.Frame).Widgets);
            // The single widget added becomes the frame's active widget; looking the widget up by
            // its ID and asking FindPage leads back to the page the frame was added to.
            Assert.AreSame(widget, _manager.ActiveWidget(frame));
            Assert.AreSame(page, _manager.FindPage(_manager.FindNodeByID(widget.ID)));
        }

        [Test]
        public void PagesAreNumberedInTurnAndStartOverWhenNoneIsLeft()
        {
            _manager.Initialize(_factories, null);

            PageNode first = _manager.AddPage();
            PageNode second = _manager.AddPage();
            _manager.RemovePage(first);
            PageNode third = _manager.AddPage();
            _manager.RemoveAllPages();
            PageNode again = _manager.AddPage();

            // Trace: the first two pages are "Page 1" and "Page 2"; after "Page 1" is removed the
            // next page is still "Page 3", so freed numbers are not reused; RemoveAllPages resets
            // the count, so the next page is "Page 1" again.
            Assert.AreEqual(new[] { "Page 1", "Page 2", "Page 3", "Page 1" }, new[] { first.Text, second.Text, third.Text, again.Text });
        }

        [Test]
        public void SwitchingPagesAnnouncesTheNewPageThenDeactivatesTheOldOne()
        {
            _manager.Initialize(_factories, null);
            PageNode first = _manager.AddPage();
            PageNode second = _manager.AddPage();
            _manager.ActivePage = first;
            // Drops the events from activating the first page, so only the switch itself is
            // compared.
            _events.Clear();

            _manager.ActivePage = second;

            // ActivePageActivation names the new page and the old one, and it comes before
            // PageDeactivated for the old page and PageActivated for the new one.
            CollectionAssert.AreEqual(new[] { "ActivePageActivation Page 2 from Page 1", "PageDeactivated Page 1", "PageActivated Page 2" }, _events);
        }

        [Test]
        public void SuspendedPageActivationReportsThePageActiveBeforeTheFirstSwitch()
        {
            _manager.Initialize(_factories, null);
            PageNode first = _manager.AddPage();
            PageNode second = _manager.AddPage();
            PageNode third = _manager.AddPage();
            _manager.ActivePage = first;
            _events.Clear();

            // Suspensions nest: two suspends need two resumes, and switching through Page 2 to
            // Page 3 meanwhile raises none of the checked events.
            _manager.SuspendPageActivation();
            _manager.SuspendPageActivation();
            _manager.ActivePage = second;
            _manager.ActivePage = third;
            _manager.ResumePageActivation();
            Assert.IsFalse(_events.Contains("PageDeactivated Page 1"), "still suspended after one of two resumes");
            _events.Clear();
            // The last resume reports only the change from Page 1, active before the suspension,
            // to Page 3; Page 2 never appears, and no ActivePageActivation line is expected.
            _manager.ResumePageActivation();

            CollectionAssert.AreEqual(new[] { "PageDeactivated Page 1", "PageActivated Page 3" }, _events);
        }

        [Test]
        public void NewFramesCascadeFromTheMainFormAndStartOverAfterFive()
        {
            _mainForm = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 50) };
            _manager.Initialize(_factories, _mainForm);

            Point[] locations = Enumerable.Range(0, 6)
                .Select(i => _manager.AddFrame("grid", _manager.OutOfPage).Form.DesktopLocation).ToArray();

            // Worked numbers: with the main form at (100, 50) the first frame lands at (125, 85),
            // 25 right and 35 down; each next frame moves 10 more on both axes up to (165, 125),
            // and the sixth starts over at (125, 85).
            CollectionAssert.AreEqual(new[] { new Point(125, 85), new Point(135, 95), new Point(145, 105), new Point(155, 115), new Point(165, 125), new Point(125, 85) }, locations);
            // Frames outside any page are owned by the main form given to Initialize.
            Assert.IsTrue(_manager.GetFramesOnPage(_manager.OutOfPage).All(frame => frame.Form.Owner == _mainForm));
        }

        [Test]
        public void WidgetThatFailsToBeCreatedLeavesNoNodeAndIsReported()
        {
            _manager.Initialize(_factories, null);
            FrameNode frame = _manager.AddFrame("grid", _manager.AddPage());
            var failure = new InvalidOperationException("no data source");
            // The error is set only after the frame exists, so only the widget's creation fails.
            _grid.CreationError = failure;
            Exception reported = null;
            _manager.WidgetCreationError += (s, e) => reported = e.Ex;

            WidgetNode widget = _manager.AddWidget(frame, "<grid/>");

            // Instead of letting the exception escape, AddWidget returns null, adds no widget node
            // and raises WidgetCreationError with the very exception the factory threw.
            Assert.IsNull(widget);
            CollectionAssert.IsEmpty(_manager.GetWidgets(frame));
            Assert.AreSame(failure, reported);
        }

        [Test]
        public void OnDemandWidgetIsCreatedAndActivatedWhenItsFrameIsShown()
        {
            // This factory reports IsLazyInit as true through IOnDemand, so AddWidget creates the
            // node but leaves its Widget null.
            var lazy = new TestFactory("chart", lazyInit: true);
            _factories.AddFactory(lazy);
            _manager.Initialize(_factories, null);
            FrameNode frame = _manager.AddFrame("chart", _manager.OutOfPage);

            WidgetNode widget = _manager.AddWidget(frame, "<chart/>");
            Assert.IsNull(widget.Widget, "not created before the frame is shown");

            // Showing the form and pumping messages lets the manager see the frame shown, which is
            // when the on-demand widget is created from "<chart/>" and becomes active.
            frame.Form.Show();
            Application.DoEvents();

            Assert.AreEqual("<chart/>", ((TestWidget)widget.Widget).State);
            Assert.AreSame(widget, _manager.ActiveWidget(frame));
        }

        [Test]
        public void FrameClosedByTheUserLeavesTheTree()
        {
            _manager.Initialize(_factories, null);
            PageNode page = _manager.AddPage();
            FrameNode frame = _manager.AddFrame("grid", page);
            _manager.AddWidget(frame, "<grid/>");
            FrameNode removed = null;
            _manager.FrameRemoved += (s, e) => removed = e.Node;
            frame.Form.Show();
            Application.DoEvents();

            // Closing the form as the user would; once messages are pumped, FrameRemoved has
            // carried this same node, and the frame is gone from its page and from the ID lookup.
            frame.Form.Close();
            Application.DoEvents();

            Assert.AreSame(frame, removed);
            CollectionAssert.IsEmpty(_manager.GetFramesOnPage(page));
            Assert.IsNull(_manager.FindNodeByID(frame.ID));
        }

        [Test]
        public void FrameOnAHiddenPageIsNotActivated()
        {
            _manager.Initialize(_factories, null);
            PageNode hidden = _manager.AddPage();
            FrameNode frame = _manager.AddFrame("grid", hidden);
            // Adding a second page leaves the frame's page hidden, which is the case this test
            // checks.
            _manager.AddPage();
            bool activated = false;
            _manager.FrameActivated += (s, e) => activated = true;

            _manager.ActivateFrameNode(frame);

            // Activating a frame on a hidden page raises no FrameActivated and leaves ActiveFrame
            // null.
            Assert.IsFalse(activated);
            Assert.IsNull(_manager.ActiveFrame);
        }

        [Test]
        public void WidgetOfAnotherTypeThanTheFactoryMakesIsRefused()
        {
            _manager.Initialize(_factories, null);
            FrameNode frame = _manager.AddFrame("grid", _manager.OutOfPage);

            // The grid factory makes TestWidget, and a DerivedTestWidget is refused with
            // ArgumentException even though it derives from TestWidget; the frame is left with no
            // widget.
            Assert.Throws<ArgumentException>(() => _manager.AddWidget(new DerivedTestWidget(), frame));
            CollectionAssert.IsEmpty(_manager.GetWidgets(frame));
        }
    }
}
