/*
 * Exercises the GDI+ rendering path through a RenderManagerImpl built afresh for each test. The
 * tests cover a layered canvas rendered into a bitmap, a control that hosts a document in a shown
 * window, a recorded batch replayed under a transformation, metrics reported to a measure
 * instrument, and mouse and key input raised as UserEvent. Three nested helper classes supply the
 * abstract parts. One is a control that takes the WinForms renderer and exposes its input
 * handlers. One is a document that paints a centred square into a canvas layer. One is an
 * instrument that records its calls as strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Rendering;
using RColor = QUAREVIA.Framework.UI.Rendering.Color;

namespace Rendering.Tests
{
    /// <summary>
    /// Part 037's rendering: canvases of layers drawn level by level through the GDI+ renderer,
    /// into a bitmap and into a window, recorded batches replayed, frames reported to a measure
    /// instrument, and user input handed on as UserInputEventArgs.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class RenderingTests
    {
        private RenderManagerImpl _renderManager;

        [SetUp]
        public void SetUp()
        {
            _renderManager = new RenderManagerImpl(null);
        }

        [Test]
        public void CanvasDrawsHigherLevelsOverLowerOnesWhateverTheOrderOfCreation()
        {
            IRenderer renderer = _renderManager.GetRenderer(RenderTargetType.WINFORMS);
            ICanvas canvas = _renderManager.CreateCanvas(renderer);
            Guid host = Guid.NewGuid();

            // Both layers share one host id and are told apart by name. The top layer is created
            // first to show that the level, not the order of creation, decides which layer draws
            // over the other.
            ILayer top = canvas.GetOrCreateLayer(host, "top", ZOrderLevel.Top);
            top.FillColor(RColor.Blue);
            top.FillRectangle(10, 10, 20, 20);
            ILayer background = canvas.GetOrCreateLayer(host, "background", ZOrderLevel.Background);
            background.FillColor(RColor.Red);
            background.FillRectangle(0, 0, 40, 40);

            using (Bitmap bitmap = PixelProbe.Render(renderer, new Size(50, 50), render => canvas.Render(render, RenderingPriority.Lowest)))
            {
                Assert.AreEqual(System.Drawing.Color.Blue.ToArgb(), PixelProbe.Argb(bitmap, 20, 20));
                Assert.AreEqual(System.Drawing.Color.Red.ToArgb(), PixelProbe.Argb(bitmap, 5, 5));
                // Pixel (45, 45) lies outside both rectangles, so the test expects the bitmap's
                // blank white there.
                Assert.AreEqual(System.Drawing.Color.White.ToArgb(), PixelProbe.Argb(bitmap, 45, 45));
            }

            // A layer reset by its host draws nothing until it is drawn into again.
            canvas.ResetOrCreateLayer(host, "top", ZOrderLevel.Top);
            using (Bitmap bitmap = PixelProbe.Render(renderer, new Size(50, 50), render => canvas.Render(render, RenderingPriority.Lowest)))
            {
                // With the top layer emptied, the red background shows through at (20, 20).
                Assert.AreEqual(System.Drawing.Color.Red.ToArgb(), PixelProbe.Argb(bitmap, 20, 20));
            }
        }

        [Test]
        public void ControlInAWindowPaintsItsDocument()
        {
            using (var form = new Form { ClientSize = new Size(120, 80), ShowInTaskbar = false })
            {
                var control = new DocumentControl(_renderManager) { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                // DoEvents processes the messages queued by Show before the document is assigned.
                Application.DoEvents();
                // The pixel checks below pass only if assigning the document makes the control
                // call SetDocumentRenderSize and then Render.
                control.RenderDocument = new SquareDocument(_renderManager.CreateCanvas(_renderManager.GetRenderer(RenderTargetType.WINFORMS)));

                using (var bitmap = new Bitmap(control.Width, control.Height))
                {
                    // DrawToBitmap paints the control through its normal paint path, so the checks
                    // read what the window would show.
                    control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));

                    // The document fills the control with green and puts a black square in its
                    // middle, at the size the control gave it.
                    Assert.AreEqual(System.Drawing.Color.Lime.ToArgb(), PixelProbe.Argb(bitmap, 5, 5));
                    // The corner is checked against Lime because the test expects RColor.Green to
                    // come out as the full-intensity green that System.Drawing names Lime.
                    Assert.AreEqual(System.Drawing.Color.Black.ToArgb(), PixelProbe.Argb(bitmap, control.Width / 2, control.Height / 2));
                }
            }
        }

        [Test]
        public void BatchReplaysItsRecordingThroughItsVectorTransformation()
        {
            IBatchGraphics batch = _renderManager.CreateBatchGraphics();
            // A new batch is empty, any recorded call makes IsEmpty false, and Reset at the end
            // empties it again.
            Assert.IsTrue(batch.IsEmpty);
            batch.FillColor(RColor.Black);
            batch.FillRectangle(new RectangleD(2, 3, 4, 5));
            Assert.IsFalse(batch.IsEmpty);

            var transformation = MatrixD.Identity;
            transformation.Scale(2, 2);
            transformation.Translate(new VectorD(10, 20), MatrixOrder.Append);
            // The transformation is set after recording, so it takes effect when the batch is
            // replayed, not when the calls were recorded.
            batch.VectorTransformation = transformation;

            IRenderer renderer = _renderManager.GetRenderer(RenderTargetType.WINFORMS);
            using (Bitmap bitmap = PixelProbe.Render(renderer, new Size(60, 60), batch.Render))
            {
                // (2, 3) scaled twice and moved by (10, 20) is (14, 26); 4 by 5 becomes 8 by 10,
                // filled one pixel further.
                Assert.AreEqual(new Rectangle(14, 26, 9, 11), PixelProbe.InkBounds(bitmap));
            }

            batch.Reset();
            Assert.IsTrue(batch.IsEmpty);
        }

        [Test]
        public void RendererReportsTheFrameAndItsPrimitivesToTheMeasureInstrument()
        {
            IRenderer renderer = _renderManager.GetRenderer(RenderTargetType.WINFORMS);
            var instrument = new RecordingInstrument();
            using (var bitmap = new Bitmap(20, 20))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Passing an instrument to BeginRender starts a reported frame: begin, then each
                // primitive as its type and count, then end at EndRender.
                renderer.BeginRender(graphics, instrument);
                renderer.RenderInterface.DrawRectangle(1, 1, 5, 5);
                renderer.RenderInterface.FillRectangle(new RectangleD(1, 1, 5, 5));
                renderer.EndRender();

                // Outside a frame nothing is reported.
                renderer.BeginRender(graphics, null);
                renderer.RenderInterface.FillRectangle(1, 1, 5, 5);
                renderer.EndRender();
            }

            // State notifications are dropped before the comparison, so only the frame markers and
            // primitive counts must match, in order.
            CollectionAssert.AreEqual(
                new[] { "begin", "Rectangle x1", "FilledRectangle x1", "end" },
                instrument.Calls.FindAll(call => call != "state"));
        }

        [Test]
        public void MouseAndKeysReachUserEventWithTheirOriginalArguments()
        {
            using (var control = new DocumentControl(_renderManager))
            {
                var received = new List<UserInputEventArgs>();
                control.UserEvent += (sender, args) => received.Add(args);

                var mouse = new MouseEventArgs(MouseButtons.Left, 1, 7, 9, 0);
                // RaiseMouseDown and RaiseKeyDown call the protected handlers directly, so no
                // window or real input is needed and the control is never shown.
                control.RaiseMouseDown(mouse);
                control.RaiseKeyDown(new KeyEventArgs(Keys.Up));

                Assert.AreEqual(2, received.Count);
                Assert.AreEqual(UserInputType.MouseDown, received[0].InputType);
                var typed = (UserInputEventArgs<MouseEventArgs>)received[0];
                // AreSame checks that the original MouseEventArgs object is passed through, not a
                // copy of it.
                Assert.AreSame(mouse, typed.OriginalArgs);
                Assert.AreEqual(new Point(7, 9), typed.OriginalArgs.Location);
                Assert.IsNull(typed.HandledBy);
                Assert.AreEqual(UserInputType.KeyDown, received[1].InputType);
                Assert.AreEqual(Keys.Up, ((KeyEventArgs)received[1].OriginalArgs).KeyCode);
            }
        }

        /// <summary>
        /// A minimal WinFormsControl that fetches its renderer from the manager on every access and
        /// exposes its protected input handlers for the input test.
        /// </summary>
        private sealed class DocumentControl : WinFormsControl
        {
            private readonly IRenderManager _renderManager;

            public DocumentControl(IRenderManager renderManager)
            {
                _renderManager = renderManager;
            }

            protected override IRenderer Renderer
            {
                get { return _renderManager.GetRenderer(RenderTargetType.WINFORMS); }
            }

            public void RaiseMouseDown(MouseEventArgs e)
            {
                OnMouseDown(e);
            }

            public void RaiseKeyDown(KeyEventArgs e)
            {
                OnKeyDown(e);
            }
        }

        /// <summary>
        /// A document that keeps one canvas and one host id, and redraws its single background
        /// layer each time the control passes it a new size.
        /// </summary>
        private sealed class SquareDocument : IRenderableDocument
        {
            private readonly ICanvas _canvas;
            private readonly Guid _host = Guid.NewGuid();

            public SquareDocument(ICanvas canvas)
            {
                _canvas = canvas;
            }

            public event EventHandler<DocumentInvalidatedEventArgs> Invalidated;

            public Size DocumentMinSize
            {
                get { return new Size(1, 1); }
            }

            public IRenderMeasureInstrument MeasureInstrument
            {
                get { return null; }
            }

            /// <summary>
            /// ResetOrCreateLayer clears the earlier drawing, so a resize leaves no old square
            /// behind. The black 10 by 10 square is centred: a 120 by 80 rect puts its corner at
            /// (55, 35).
            /// </summary>
            public void SetDocumentRenderSize(Rectangle rect)
            {
                ILayer layer = _canvas.ResetOrCreateLayer(_host, "square", ZOrderLevel.Background);
                layer.FillColor(RColor.Green);
                layer.FillRectangle(0, 0, rect.Width, rect.Height);
                layer.FillColor(RColor.Black);
                layer.FillRectangle(new RectangleD(rect.Width / 2 - 5, rect.Height / 2 - 5, 10, 10));
                // Invalidated is raised so that a listening control can repaint; the null check
                // covers the case with no subscriber.
                if (Invalidated != null)
                    Invalidated(this, DocumentInvalidatedEventArgs.Empty);
            }

            /// <summary>
            /// Drawing is delegated to the canvas at the priority the caller passes.
            /// </summary>
            public void Render(IRender render, IRenderPropertiesProvider propertiesProvider, RenderingPriority priority)
            {
                _canvas.Render(render, priority);
            }
        }

        /// <summary>
        /// An instrument that logs each frame marker, state change and primitive report as a string
        /// in Calls, for example "Rectangle x1" from the enum name and the count;
        /// LockRenderProperties always grants the lock.
        /// </summary>
        private sealed class RecordingInstrument : IRenderMeasureInstrument
        {
            public readonly List<string> Calls = new List<string>();

            public event RenderMetricsReportedEventHandler RenderMetricsReported;

            public string Name
            {
                get { return "test"; }
            }

            public void BeginFrameRendering()
            {
                Calls.Add("begin");
            }

            public void EndFrameRendering()
            {
                Calls.Add("end");
            }

            public bool LockRenderProperties(RenderProperties renderProperties)
            {
                return true;
            }

            public void NotifyRenderPropertiesGet(RenderProperties renderProperties)
            {
            }

            public void NotifyRenderStateChanged()
            {
                Calls.Add("state");
            }

            public void NotifyPrimitiveDraw(RenderPrimitiveType primitiveType, int primitiveCount)
            {
                Calls.Add(primitiveType + " x" + primitiveCount);
            }
        }
    }
}
