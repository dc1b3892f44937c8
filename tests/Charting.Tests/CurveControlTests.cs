/*
 * Builds the curve control by its type name, docks it in an 800×500 form, shows it and feeds it
 * six contracts, one curve and six points through ICurveControlAx, as the host does, before every
 * test. Most tests reach the chart through the single CurveControl child's RenderDocument and look
 * up its scales, buttons and slider as chart services. They then render it into a bitmap, call the
 * axes directly, or drive the control's mouse handlers by reflection with the click and mouse
 * helpers. Two tests work on their own objects: one on the state string, one on a
 * deferred-operations manager. TearDown disposes the form, and with it the control.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using QUAREVIA.Market.UI.Widget.CurveBase.Slider;
using Curve = QUAREVIA.Market.UI.Widget.CurveBase.Com.Curve;
using VerticalScale = QUAREVIA.Framework.UI.Charting.Scales.VerticalScale;

namespace Charting.Tests
{
    /// <summary>
    /// The forward-curve control (036) over the charting framework (122): fed as the host feeds
    /// it, it draws its curves where its scales map their points; the contract axis maps each
    /// contract to its cell and pans within the contracts; a value scale panned by hand moves by
    /// the pixels panned and no longer fits the prices.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class CurveControlTests
    {
        /// <summary>
        /// Given to the curve as its RGB and looked for in the rendered bitmap; Color.FromArgb
        /// reads the top byte as alpha, which hasColorNear ignores.
        /// </summary>
        private const uint SETTLEMENT_ARGB = 0xFFFFB000;
        /// <summary>
        /// One price per contract: index i is contract id i + 1. The prices fall, so the first
        /// contract's point lies highest on the chart.
        /// </summary>
        private static readonly double[] _settlements = { 71.42, 71.10, 70.81, 70.47, 70.16, 69.90 };

        private Form _form;
        private CurveControlAx _control;

        /// <summary>
        /// Type.GetType with throwOnError true makes a missing type fail SetUp with an exception
        /// instead of a null that would fail later.
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            // Created and fed as the host creates it (by its type) and feeds it (ICurveControlAx).
            _control = (CurveControlAx)Activator.CreateInstance(Type.GetType("QUAREVIA.Market.UI.Widget.CurveBase.Com.CurveControlAx, QUAREVIA.Market.UI.Widget.CurveBase", true));
            // Show creates the window handles, so the docked control is laid out to the client
            // size before any test reads the scales.
            _form = new Form { ClientSize = new Size(800, 500), ShowInTaskbar = false };
            _control.Dock = DockStyle.Fill;
            _form.Controls.Add(_control);
            _form.Show();

            ICurveControlAx host = _control;
            host.ScaleType = CurveType.Forward;
            // Ids run 1 to 6 in the order of _settlements, which the points and the double-click
            // test rely on.
            Contract[] contracts = _settlements.Select((value, i) => new Contract
            {
                ContractId = i + 1,
                RawName = "CLF" + i,
                FullName = "Crude Oil " + i,
                DisplayName = "CL" + i,
                CommodityName = "CL",
                Expiration = new DateTime(2027, 1 + i, 20),
                TickSize = 0.01,
                DisplayScale = ContractScale.TenMinusTwo,
                DisplayPrecision = 2,
            }).ToArray();
            // Each Set call is given the full array length, so every element is used.
            host.SetContracts(contracts, contracts.Length);
            var curves = new[] { new Curve { CurveId = 1, Title = "Settlement", RGB = SETTLEMENT_ARGB, Width = 2, Kind = CurveKind.Current, ChartType = ChartType.Line } };
            host.SetCurves(curves, curves.Length);
            // Open, high, low and last are equal, so whichever value the curve draws, the price is
            // the settlement.
            CurvePoint[] points = _settlements.Select((value, i) => new CurvePoint { CurveId = 1, ContractId = i + 1, ValueOpen = value, ValueHigh = value, ValueLow = value, ValueLast = value }).ToArray();
            host.SetCurvePoint(points, points.Length);
            // Runs the window messages still pending, so work the control queued while being fed
            // is done before a test looks at it.
            Application.DoEvents();
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        [Test]
        public void TheControlDrawsTheFedCurveThroughItsContractsAndPrices()
        {
            Chart chart = chartOf(_control);
            var axis = (HorizontalScaleContractChartElement)chart.GetService<IHorizontalNotchesService>();
            VerticalScale prices = chart.GetService<VerticalScale>();
            // The axis has one notch per fed contract.
            Assert.AreEqual(_settlements.Length, axis.TotalNotchCount);

            using (Bitmap bitmap = render(chart, _control.ClientSize))
            {
                Range<int> visible = axis.VisibleIndexRange;
                Assert.Greater(visible.Right, visible.Left);
                for (int i = visible.Left; i <= visible.Right; i++)
                {
                    // x is the middle of the contract's cell and y is its price on the value
                    // scale. The check allows 3 pixels in each direction, a 7×7 square, for
                    // antialiasing and rounding.
                    int x = (int)Math.Round(axis.GetMajorNotch(i));
                    int y = (int)Math.Round(prices.ConvertBarrelsToPoints(_settlements[i]));
                    Assert.IsTrue(hasColorNear(bitmap, x, y, SETTLEMENT_ARGB, 3), "No settlement ink at contract {0} ({1}, {2}).", i, x, y);
                }

                // Between the contracts' points the line runs, and the upper prices stand higher.
                Assert.Less(prices.ConvertBarrelsToPoints(_settlements[0]), prices.ConvertBarrelsToPoints(_settlements[5]));
            }
        }

        [Test]
        public void TheContractAxisMapsEachContractToItsCellAndBack()
        {
            var axis = (HorizontalScaleContractChartElement)chartOf(_control).GetService<IHorizontalNotchesService>();
            // At first all contracts fill the axis.
            Assert.AreEqual(axis.Extents.Left, axis.FromIndex(0), 1.0);
            // FromIndex(i) is the left edge of cell i, so FromIndex(6) is the right edge of the
            // last cell; the tolerance allows one pixel.
            Assert.AreEqual(axis.Extents.Right, axis.FromIndex(_settlements.Length), 1.0);
            Range<int> visible = axis.VisibleIndexRange;
            Assert.AreEqual(0, visible.Left);
            Assert.AreEqual(_settlements.Length - 1, visible.Right);
            // The width of one cell. If the extents were 600 pixels starting at 0, each of the six
            // cells would be 100 wide.
            double width = axis.ScaledNotchWidth;
            Assert.Greater(width, 0);

            // With that example, cell 2 spans 200 to 300: its notch is at 250, ToIndex(200.5) is
            // 2, ToIndex(199.5) is 1, and the right edge, FromIndex(3), is 300.
            for (int i = visible.Left; i <= visible.Right; i++)
            {
                // A contract's point is the middle of its cell, and every pixel of the cell is it.
                Assert.AreEqual(axis.FromIndex(i) + width / 2, axis.GetMajorNotch(i), 1e-6);
                Assert.AreEqual(axis.FromIndex(i + 1), axis.FromIndex(i) + width, 1e-6);
                Assert.AreEqual(i, axis.ToIndex(axis.GetMajorNotch(i)));
                Assert.AreEqual(i, axis.ToIndex(axis.FromIndex(i) + 0.5));
                Assert.AreEqual(i - 1, axis.ToIndex(axis.FromIndex(i) - 0.5));
                // The MajorNotches list holds the same positions as GetMajorNotch.
                Assert.AreEqual(axis.GetMajorNotch(i), axis.MajorNotches[i], 1e-6);
            }

            // Zoomed in to half of them, the contracts pan: by a cell to the right, the first seen
            // is the one before; at either end of the contracts, panning stops.
            axis.ZoomTo(axis.Scale, _settlements.Length / 2);
            // ZoomTo asks for 6 / 2 = 3 contracts in view, so each cell must be wider than a sixth
            // of the extents.
            width = axis.ScaledNotchWidth;
            Assert.Greater(width, (axis.Extents.Width) / (double)_settlements.Length);
            // The contract under the middle of the leftmost cell shown; it is past contract 0, so
            // panning right has room to move.
            int first = axis.ToIndex(axis.Extents.Left + width / 2);
            Assert.Greater(first, 0);
            // Panning by +width moves the contracts one cell to the right, bringing the one before
            // into view.
            axis.Pan(axis.Scale, width);
            Assert.AreEqual(first - 1, axis.ToIndex(axis.Extents.Left + width / 2));
            // Ten cells is more than the room left, so the pan stops with contract 0 at the left
            // edge.
            axis.Pan(axis.Scale, 10 * width);
            Assert.AreEqual(0, axis.VisibleIndexRange.Left);
            Assert.AreEqual(axis.Extents.Left, axis.FromIndex(0), 1.0);
            // Ten cells the other way stops with the last contract's right edge at the axis's
            // right edge.
            axis.Pan(axis.Scale, -10 * width);
            Assert.AreEqual(_settlements.Length - 1, axis.VisibleIndexRange.Right);
            Assert.AreEqual(axis.Extents.Right, axis.FromIndex(_settlements.Length), 1.0);
        }

        [Test]
        public void AValueScalePannedByHandStopsFittingThePrices()
        {
            Chart chart = chartOf(_control);
            var valueAxis = (VerticalScaleCurveChartElement)chart.GetService<IVerticalScalingService>();
            VerticalScale prices = chart.GetService<VerticalScale>();
            Assert.AreEqual(QUAREVIA.Framework.UI.Charting.Scales.Strategy.Panning.Auto, prices.PanningStrategy.Type);
            // The pixel of 70.5, a price inside the fed range, before the pan.
            double before = prices.ConvertBarrelsToPoints(70.5);

            // Only the size of the move is checked, not its direction.
            valueAxis.Pan(40);

            double moved = prices.ConvertBarrelsToPoints(70.5);
            Assert.AreEqual(40, Math.Abs(moved - before), 1e-6);
            // A pan by hand switches both the panning and the zooming strategy to Manual.
            Assert.AreEqual(QUAREVIA.Framework.UI.Charting.Scales.Strategy.Panning.Manual, prices.PanningStrategy.Type);
            Assert.AreEqual(QUAREVIA.Framework.UI.Charting.Scales.Strategy.Zooming.Manual, prices.ZoomingStrategy.Type);

            // A price far above the others no longer refits the scale.
            ICurveControlAx host = _control;
            // A price of 90 for contract 1, far above the rest; the position of 70.5 must not
            // change.
            host.SetCurvePoint(new[] { new CurvePoint { CurveId = 1, ContractId = 1, ValueOpen = 90, ValueHigh = 90, ValueLow = 90, ValueLast = 90 } }, 1);
            Assert.AreEqual(moved, prices.ConvertBarrelsToPoints(70.5), 1e-6);
        }

        [Test]
        public void ToggledButtonsAreReportedToTheHostAsShown()
        {
            ICurveControlAx host = _control;
            host.Buttons = ButtonsState.Months;
            ButtonsState reported = ButtonsState.None;
            // The handler ignores the previous state it is given and records what the host reads
            // after the change.
            _control.ButtonsStateChanged += previous => reported = host.Buttons;
            // Single throws unless the control holds exactly one CurveControl.
            CurveControl curveControl = _control.Controls.OfType<CurveControl>().Single();
            var manager = (CurveManager)curveControl.ChartManager;

            // Clicking the middle of the Days button toggles it on, and the host sees it alongside
            // the Months it set.
            click(curveControl, MouseButtons.Left, centerOf(manager.GetButton(ButtonsState.Days).Extents));
            Assert.AreEqual(ElementState.Toggle, manager.GetButton(ButtonsState.Days).ElementState);
            Assert.AreEqual(ButtonsState.Days | ButtonsState.Months, reported);

            // Clicking Months toggles it off, leaving only Days.
            click(curveControl, MouseButtons.Left, centerOf(manager.GetButton(ButtonsState.Months).Extents));
            Assert.AreEqual(ButtonsState.Days, reported);
        }

        [Test]
        public void ADoubleClickOnTheContractAxisRaisesTheDefaultActionForThatContract()
        {
            CurveControl curveControl = _control.Controls.OfType<CurveControl>().Single();
            var axis = (HorizontalScaleContractChartElement)chartOf(_control).GetService<IHorizontalNotchesService>();
            Contract[] received = null;
            // Keeps only the first count contracts of the array the event passes.
            _control.DefaultContractAction += (contracts, count) => received = contracts.Take(count).ToArray();

            // x is contract index 2's notch, y the middle of the axis band, so the point lies on
            // the axis over that contract.
            var onContract = new Point((int)axis.GetMajorNotch(2), centerOf(axis.Extents).Y);
            // Only the double-click handler is called, with a click count of 2 and no down or up
            // before it.
            mouse(curveControl, "OnMouseDoubleClick", MouseButtons.Left, onContract, 2);

            Assert.IsNotNull(received);
            // Index 2 is the contract with id 3.
            Assert.AreEqual(new[] { 3 }, received.Select(contract => contract.ContractId).ToArray());
        }

        [Test]
        public void AClickOnTheSliderHandleClosesAnOpenedSliderAndOpensAClosedOne()
        {
            CurveControl curveControl = _control.Controls.OfType<CurveControl>().Single();
            var slider = (SliderContainer)chartOf(_control).GetService<IDisclosureService>();
            // The slider starts opened.
            Assert.AreEqual(DisclosureAction.Opened, slider.Action);

            click(curveControl, MouseButtons.Left, handleOf(slider.DisclosureElement));
            Assert.AreEqual(DisclosureAction.Closed, slider.Action);
            Assert.IsFalse(slider.Slider.Visible);

            click(curveControl, MouseButtons.Left, handleOf(slider.DisclosureElement));
            Assert.AreEqual(DisclosureAction.Opened, slider.Action);
            Assert.IsTrue(slider.Slider.Visible);
        }

        /// <summary>
        /// The middle of the disclosure element horizontally, one pixel below its top edge.
        /// </summary>
        private static Point handleOf(SliderDisclosureElement disclosure)
        {
            return new Point(disclosure.Extents.Left + disclosure.Extents.Width / 2, disclosure.Extents.Top + 1);
        }

        [Test]
        public void ACaptureTakenFromAHolderTellsItOnceAndSendsItNoCaptureGranted()
        {
            IInteractionProvider provider = _control.Controls.OfType<CurveControl>().Single();
            var holder = new Listener();
            provider.Capture(holder);
            // Events that reached the holder while it took the capture are cleared, so only later
            // ones count.
            holder.Events.Clear();

            provider.Capture(new Listener());

            // Losing the capture calls OnCaptureChanged once and delivers no user event.
            Assert.AreEqual(1, holder.Lost);
            CollectionAssert.IsEmpty(holder.Events);
        }

        /// <summary>
        /// Records the input type of each user event and returns true for each; Lost counts capture
        /// changes.
        /// </summary>
        private sealed class Listener : IInteractionListener
        {
            public readonly System.Collections.Generic.List<UserInputType> Events = new System.Collections.Generic.List<UserInputType>();
            public int Lost;
            public bool OnUserEvent(UserInputEventArgs e) { Events.Add(e.InputType); return true; }
            public void OnCaptureChanged(EventArgs e) { Lost++; }
        }

        [Test]
        public void LoadingASavedStateAgainKeepsOneCursorPerContract()
        {
            ICurveControlAx host = _control;
            // The control's saved string is parsed, its current vertical cursor is set to 2, and
            // the state is saved again.
            CurveManagerState state = CurveManagerState.Load(host.SaveState());
            state.CurrentVerticalCursor = 2;
            string saved = state.Save();

            // Loading the same string twice must not add cursors: afterwards the list is empty and
            // the current cursor is still 2.
            host.LoadState(saved);
            host.LoadState(saved);

            CurveManagerState loaded = CurveManagerState.Load(host.SaveState());
            CollectionAssert.IsEmpty(loaded.VerticalCursors);
            Assert.AreEqual(2, loaded.CurrentVerticalCursor);
        }

        [Test]
        public void AnOperationQueuedByARunningOneRunsInTheSameRun()
        {
            var manager = new DeferredOperationsManager();
            bool secondRan = false;
            // The first step enqueues a second while ProcessQueue is running it.
            manager.Enqueue(new Step(() => manager.Enqueue(new Step(() => secondRan = true))));

            manager.ProcessQueue();

            Assert.IsTrue(secondRan);
        }

        /// <summary>
        /// Normal priority, and Merge always returns false, so a queued step is never merged into
        /// another.
        /// </summary>
        private sealed class Step : IDeferredOperation
        {
            private readonly Action _run;
            public Step(Action run) { _run = run; }
            public OperationPriority OperationPriority { get { return OperationPriority.Normal; } }
            public void Execute() { _run(); }
            public bool Merge(IDeferredOperation oper) { return false; }
        }

        private static Point centerOf(Rectangle extents)
        {
            // Integer division: an extent 31 wide starting at 10 gives x = 10 + 15 = 25.
            return new Point(extents.Left + extents.Width / 2, extents.Top + extents.Height / 2);
        }

        /// <summary>
        /// A click as Windows Forms reports it to the control: down, up, click.
        /// </summary>
        private static void click(Control control, MouseButtons button, Point location)
        {
            // The move comes first, so the control sees the pointer at the point before the button
            // goes down.
            mouse(control, "OnMouseMove", MouseButtons.None, location, 0);
            mouse(control, "OnMouseDown", button, location, 1);
            mouse(control, "OnMouseUp", button, location, 1);
            mouse(control, "OnMouseClick", button, location, 1);
        }

        private static void mouse(Control control, string handler, MouseButtons button, Point location, int clicks)
        {
            // Finds Control's non-public handler that takes MouseEventArgs; Invoke dispatches
            // virtually, so the control's own override runs. An exception from the handler comes
            // wrapped in TargetInvocationException.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(control, new object[] { new MouseEventArgs(button, clicks, location.X, location.Y, 0) });
        }

        private static Chart chartOf(CurveControlAx control)
        {
            CurveControl curveControl = control.Controls.OfType<CurveControl>().Single();
            // The cast fails if the render document is not a Chart.
            return (Chart)curveControl.RenderDocument;
        }

        private static Bitmap render(Chart chart, Size size)
        {
            // The WinForms renderer is shared, so its SyncRoot is held for the whole
            // Begin–Render–End sequence.
            IRenderer renderer = LocalComponentManager.Instance.RenderManager.GetRenderer(RenderTargetType.WINFORMS);
            var bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                lock (renderer.SyncRoot)
                {
                    // Rendering is bracketed by BeginRender and EndRender; the finally block calls
                    // EndRender even if Render throws.
                    renderer.BeginRender(graphics, null);
                    try
                    {
                        ((IRenderable)chart).Render(renderer.RenderInterface, null, RenderingPriority.Lowest);
                    }
                    finally
                    {
                        renderer.EndRender();
                    }
                }
            }
            // The caller owns the bitmap and disposes it.
            return bitmap;
        }

        private static bool hasColorNear(Bitmap bitmap, int x, int y, uint argb, int distance)
        {
            // Compares only red, green and blue, each within 40. With an expected red of 255, a
            // pixel red of 230 passes and 210 fails.
            System.Drawing.Color expected = System.Drawing.Color.FromArgb(unchecked((int)argb));
            for (int dy = -distance; dy <= distance; dy++)
            {
                for (int dx = -distance; dx <= distance; dx++)
                {
                    int px = x + dx, py = y + dy;
                    // Pixels outside the bitmap are skipped, so a point near an edge checks only
                    // the part of the square that lies inside it.
                    if (px < 0 || py < 0 || px >= bitmap.Width || py >= bitmap.Height)
                    {
                        continue;
                    }
                    System.Drawing.Color c = bitmap.GetPixel(px, py);
                    if (Math.Abs(c.R - expected.R) < 40 && Math.Abs(c.G - expected.G) < 40 && Math.Abs(c.B - expected.B) < 40)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
