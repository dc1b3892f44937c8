/*
 * Shows SnappingTestWindow instances, registers each with a new SnappingManager, and then moves or
 * resizes them through the window's own events, checking the bounds the window takes afterwards.
 * The window's Moving and Resizing events carry proposed bounds that the manager's snapping may
 * change before the window applies them. Other tests read the manager's clusters and its
 * WindowPositioningRequired event. The last test sends raw WM_ENTERSIZEMOVE and WM_MOVING messages
 * through a NativeWindowAdapter subclass and reads back the RECT the system would receive.
 * TearDown shuts the manager down before it closes and disposes every window the tests made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.WindowManagement.Snapping;

namespace WindowManagement.Tests
{
    /// <summary>
    /// Window snapping (139): while the user drags or resizes a window, its edges are pulled onto
    /// the edges of other windows and of the screen's working area that are within the snapping
    /// distance; touching windows form clusters.
    /// </summary>
    [TestFixture]
    public class SnappingTests
    {
        private SnappingManager _manager;
        private Rectangle _screen;
        private readonly List<Form> _windows = new List<Form>();

        [SetUp]
        public void SetUp()
        {
            _manager = new SnappingManager();
            // The working area is needed by the test that snaps to the screen edge.
            _screen = Screen.PrimaryScreen.WorkingArea;
        }

        [TearDown]
        public void TearDown()
        {
            _manager.Shutdown();
            foreach (Form window in _windows)
            {
                window.Close();
                window.Dispose();
            }
            _windows.Clear();
        }

        [Test]
        public void WindowDraggedNearAnotherSnapsToItsEdge()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            SnappingTestWindow dragged = window(600, 220, 200, 150);

            dragged.DragTo(new Point(left.Right + 6, 220));

            // Trace: left.Right is 400, so the proposal at 406 is 6 pixels away, within the
            // default distance of 10, and snaps to 400; Y at 220 is 20 pixels from left.Top, too
            // far to snap, so it stays.
            Assert.AreEqual(new Point(left.Right, 220), dragged.Location);
        }

        [Test]
        public void SnappingDistanceIsTheReachOfAnEdge()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            SnappingTestWindow dragged = window(600, 220, 200, 150);

            dragged.DragTo(new Point(left.Right + 15, 220));
            Assert.AreEqual(left.Right + 15, dragged.Left, "15 pixels are beyond the default 10");

            _manager.Parameters.SnappingDistance = 20;
            dragged.DragTo(new Point(left.Right + 16, 220));
            // With a distance of 20, the proposal at 416 is within reach and snaps to 400.
            Assert.AreEqual(left.Right, dragged.Left);
        }

        [Test]
        public void EachAxisSnapsToItsNearestEdge()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            SnappingTestWindow above = window(420, 95, 200, 100);
            SnappingTestWindow dragged = window(700, 400, 200, 150);

            // Horizontally 4 pixels right of the left window; vertically 8 pixels below the
            // window above and 3 below the left window's top.
            dragged.DragTo(new Point(left.Right + 4, left.Top + 3));

            // Both vertical candidates are within 10 pixels, so the nearer one, left.Top at 200,
            // wins over the other window's bottom at 195; horizontally 404 snaps to left.Right at
            // 400.
            Assert.AreEqual(new Point(left.Right, left.Top), dragged.Location);
        }

        [Test]
        public void WindowSnapsToTheScreenEdgeFromInside()
        {
            SnappingTestWindow dragged = window(300, 300, 200, 150);

            dragged.DragTo(new Point(_screen.Left + 7, _screen.Top + 300));

            // The working area's edge pulls the window in the same way from inside: 7 pixels right
            // of the left edge snaps onto it.
            Assert.AreEqual(new Point(_screen.Left, _screen.Top + 300), dragged.Location);
        }

        [Test]
        public void DraggedTopmostWindowDoesNotSnapToOrdinaryWindows()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            SnappingTestWindow dragged = window(600, 220, 200, 150);
            // A topmost dragged window ignores the edges of windows that are not topmost, so the
            // 6-pixel gap is kept.
            dragged.TopMost = true;

            dragged.DragTo(new Point(left.Right + 6, 220));

            Assert.AreEqual(left.Right + 6, dragged.Left);
        }

        [Test]
        public void TouchingWindowsFormOneCluster()
        {
            SnappingTestWindow a = window(200, 200, 200, 150);
            SnappingTestWindow b = window(400, 250, 200, 150);
            SnappingTestWindow c = window(400, 400, 100, 100);
            SnappingTestWindow alone = window(800, 200, 100, 100);

            // Trace: b starts at x 400, on a's right edge, and c starts at y 400, on b's bottom
            // (250 + 150), so a, b and c form one cluster through b even though c does not touch
            // a; alone, at x 800, touches nothing.
            IList<IList<Form>> clusters = _manager.GetClusters();

            Assert.AreEqual(2, clusters.Count);
            CollectionAssert.AreEquivalent(new Form[] { a, b, c }, clusters.Single(cluster => cluster.Contains(a)));
            CollectionAssert.AreEqual(new Form[] { alone }, clusters.Single(cluster => cluster.Contains(alone)));
        }

        [Test]
        public void DroppedWindowAsksToPositionTheClusterItJoined()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            SnappingTestWindow dragged = window(600, 220, 200, 150);
            var requested = new List<IList<Form>>();
            _manager.WindowPositioningRequired += (s, e) => requested.Add(e.Cluster);

            dragged.DragTo(new Point(left.Right + 6, 220));

            // Several requests may be raised during one drag; only the last one, sent after the
            // window was dropped snapped onto left, is checked, and it names both windows.
            IList<Form> last = requested.Last();
            CollectionAssert.AreEquivalent(new Form[] { dragged, left }, last);
        }

        [Test]
        public void ResizedEdgeSnapsToTheNextWindow()
        {
            SnappingTestWindow right = window(600, 200, 200, 150);
            SnappingTestWindow resized = window(200, 220, 200, 150);

            resized.ResizeTo(WindowEdges.Right, new Rectangle(200, 220, right.Left - 200 - 5, 150));

            // right.Left is 600, so the proposed right edge of 595 is 5 pixels short; the edge
            // that was dragged snaps to 600, giving a width of 400, while left, top and height
            // stay as proposed.
            Assert.AreEqual(new Rectangle(200, 220, right.Left - 200, 150), resized.Bounds);
        }

        [Test]
        public void WindowBesideAWindowOfTwoSnappingAreasSnaps()
        {
            SnappingTestWindow left = window(200, 200, 200, 150);
            // The window keeps snapping to left.Right even when left has two snapping areas.
            left.SnappingAreas = new[] { new SnappingArea(SnappingMode.OuterSnapping), new SnappingArea(SnappingMode.OuterSnapping) };
            SnappingTestWindow dragged = window(left.Right, 220, 200, 150);

            dragged.DragTo(new Point(left.Right + 6, 220));

            Assert.AreEqual(new Point(left.Right, 220), dragged.Location);
        }

        [Test]
        public void NativeAdapterAnswersTheProposedMoveWithTheSnappedBounds()
        {
            const int WM_ENTERSIZEMOVE = 0x0231;
            const int WM_MOVING = 0x0216;
            var form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(100, 100, 200, 150), ShowInTaskbar = false };
            _windows.Add(form);
            var adapter = new MessageProbe(form);
            var proposed = new List<Rectangle>();
            // Snaps every proposal 3 pixels to the left.
            adapter.Moving += (s, e) => { proposed.Add(e.Bounds); e.Bounds = new Rectangle(e.Bounds.X - 3, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height); };

            // WM_ENTERSIZEMOVE starts the drag, so the WM_MOVING messages after it are taken as
            // proposals of one drag.
            adapter.Deliver(WM_ENTERSIZEMOVE, IntPtr.Zero);
            Rectangle first = adapter.DeliverRect(WM_MOVING, new Rectangle(110, 100, 200, 150));
            Rectangle second = adapter.DeliverRect(WM_MOVING, new Rectangle(120, 100, 200, 150));
            adapter.ReleaseWindow();

            // The handler's 3-pixel pull turns the proposal at 110 into 107, and that is written
            // back into the RECT.
            Assert.AreEqual(new Rectangle(107, 100, 200, 150), first, "the system is told the snapped bounds");
            // The system proposes 120 after the window went to 107: the user has dragged 13 more
            // pixels, 23 in all, and that is what the snapping sees.
            Assert.AreEqual(new Rectangle(123, 100, 200, 150), proposed[1]);
            // The handler pulls the adjusted 123 back by 3 to 120, and that is the value returned
            // to the system.
            Assert.AreEqual(new Rectangle(120, 100, 200, 150), second);
        }

        private SnappingTestWindow window(int x, int y, int width, int height)
        {
            // Each window is added to _windows for TearDown, shown and only then registered with
            // the manager; messages are pumped before the test starts moving it.
            var window = new SnappingTestWindow(new Rectangle(x, y, width, height));
            _windows.Add(window);
            window.Show();
            _manager.AddWindow(window);
            Application.DoEvents();
            return window;
        }

        /// <summary>
        /// Hands window messages to the adapter as the system does while the user drags.
        /// </summary>
        private sealed class MessageProbe : NativeWindowAdapter
        {
            public MessageProbe(Form window)
                : base(window)
            {
            }

            public void Deliver(int msg, IntPtr lParam)
            {
                // wParam is zero; the message is built for the adapter's Window handle and passed
                // straight to the protected WndProc, as if the system had sent it.
                Message m = Message.Create(Window.Handle, msg, IntPtr.Zero, lParam);
                WndProc(ref m);
            }

            /// <summary>
            /// Sends a message with a proposed RECT and returns the RECT the system gets back.
            /// </summary>
            public Rectangle DeliverRect(int msg, Rectangle proposal)
            {
                // 16 bytes hold a Win32 RECT of four 32-bit integers (left, top, right, bottom),
                // and the finally block frees it even if the message handling throws.
                IntPtr rect = Marshal.AllocHGlobal(16);
                try
                {
                    // Rectangle's Right and Bottom are X + Width and Y + Height, the same
                    // exclusive edges a RECT stores.
                    Marshal.Copy(new[] { proposal.Left, proposal.Top, proposal.Right, proposal.Bottom }, 0, rect, 4);
                    Deliver(msg, rect);
                    var edges = new int[4];
                    // The adapter may have written into the block during Deliver, so the values
                    // read back are those the system would get.
                    Marshal.Copy(rect, edges, 0, 4);
                    return Rectangle.FromLTRB(edges[0], edges[1], edges[2], edges[3]);
                }
                finally
                {
                    Marshal.FreeHGlobal(rect);
                }
            }
        }
    }
}
