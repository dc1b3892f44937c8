/*
 * Exercises the spread matrix window control and some of its internal types on an STA thread,
 * using sample models from MockSpreadResolver. One test shows a real form, pumps messages, and
 * then paints the control into a bitmap to count the colours it drew. Other tests create internal
 * classes by reflection and call their non-public members directly. pump runs the message loop for
 * a fixed time, and countColours samples a 3-pixel grid. FlaggingNugget shows how a dirty flag set
 * during an update is carried over.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Framework.UI.Nugget;

namespace SpreadMatrix.Tests
{
    /// <summary>
    /// The spread matrix window (133) shows the calendar spreads of a symbol in a table, fed
    /// through its own model interfaces.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class SpreadMatrixWindowTests
    {
        [Test]
        public void WindowShowsTheCalendarSpreadsOfTheSymbol()
        {
            // Any exception raised while the window runs fails the test.
            var errors = new System.Collections.Generic.List<Exception>();
            ThreadExceptionEventHandler onError = (sender, e) => errors.Add(e.Exception);
            // The handler is attached before the window exists, so errors from its first paint are
            // caught too.
            Application.ThreadException += onError;
            ISpreadMatrixModel model = MockSpreadResolver.CreateSampleModel(SpreadMatrixViewType.Table);
            using (var form = new Form { Text = "Spread Matrix", ClientSize = new Size(640, 420), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
            using (var control = new SpreadMatrixControl(SpreadMatrixViewType.Table, null, null, null, null, null, new MockTradingStateProvider()))
            {
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                control.InitializePreview(SpreadMatrixViewType.Table, model);
                form.Show();
                pump(TimeSpan.FromSeconds(2));

                string shot = Environment.GetEnvironmentVariable("SPREADMATRIX_SCREENSHOT_CMD");
                if (!string.IsNullOrEmpty(shot))
                {
                    // An optional external capture command runs through /bin/sh, and the test
                    // waits for it to finish.
                    System.Diagnostics.Process.Start("/bin/sh", "-c \"" + shot + "\"").WaitForExit();
                }
                using (var bitmap = new Bitmap(form.ClientSize.Width, form.ClientSize.Height))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        // Draw paints the control straight into the bitmap, whatever is shown on
                        // screen.
                        control.Draw(new PaintEventArgs(g, new Rectangle(Point.Empty, bitmap.Size)));
                    }
                    string path = Environment.GetEnvironmentVariable("SPREADMATRIX_SCREENSHOT");
                    if (!string.IsNullOrEmpty(path))
                    {
                        bitmap.Save(path);
                    }
                    // More than 3 distinct sampled colours shows the table drew more than a flat
                    // fill.
                    Assert.Greater(countColours(bitmap, new Rectangle(Point.Empty, bitmap.Size)), 3, "the table draws headers and cells");
                    // The grid's first cell, under the top strip, holds the first contract.
                    Assert.Greater(countColours(bitmap, new Rectangle(4, 62, 36, 48)), 3, "the grid's first row and column draw their cells");
                }
                Assert.AreEqual(SpreadMatrixViewType.Table, control.ViewType);
                // CLE is the first commodity of the sample model, and its month 0 is used in the
                // listener test below.
                Assert.AreEqual("CLE", model.CommoditySymbols[0]);
            }
            Application.ThreadException -= onError;
            Assert.IsEmpty(errors, string.Join("\n", errors));
        }

        [Test]
        public void MonthTurningActiveOnADataThreadNotifiesTheWidgetWithTheListenersLockFree()
        {
            // A widget thread waiting for that lock (StopListen, RemoveMonth) must not deadlock.
            Type type = typeof(SpreadMatrixControl).Assembly.GetType("QUAREVIA.Market.UI.Widget.SpreadMatrix.DataActivityListener");
            object listener = Activator.CreateInstance(type);
            ISpreadMatrixModel model = MockSpreadResolver.CreateSampleModel(SpreadMatrixViewType.Table);
            var dispatcher = (MockQuoteDispatcher)model.GetOutright(model.Contracts["CLE"][0]).NativeQuoteDispatcher;
            // The month starts without a valid quote; the real quote applied later turns it
            // active.
            dispatcher.ApplyQuote(QuoteData.Uninitialized);
            using (var widget = new Control())
            {
                widget.CreateControl();
                type.GetMethod("Initialize").Invoke(listener, new object[] { model, widget });
                // Enum.ToObject builds value 1 of the property's enum type, which is reachable
                // only by reflection.
                type.GetProperty("Filter").SetValue(listener, Enum.ToObject(type.GetProperty("Filter").PropertyType, 1));
                type.GetProperty("ConfiguredMonthIndices").SetValue(listener, new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IList<int>> { { "CLE", new[] { 0 } } });
                // The private lock object is read so the handler can test whether another thread
                // holds it.
                object syncObj = type.GetField("_syncObj", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(listener);
                var lockFree = new System.Collections.Generic.List<bool>();
                type.GetEvent("ActiveMonthsChanged").AddEventHandler(listener, new EventHandler<EventArgs>((sender, e) =>
                {
                    // TryEnter without a timeout fails at once if the lock is held. Monitor is
                    // reentrant, so this only detects the lock held by another thread, such as the
                    // data thread.
                    bool taken = Monitor.TryEnter(syncObj);
                    lockFree.Add(taken);
                    if (taken) Monitor.Exit(syncObj);
                }));
                type.GetMethod("StartListen").Invoke(listener, null);
                // Notifications raised while StartListen runs are dropped, so only the one caused
                // by the quote is counted.
                lockFree.Clear();

                // The quote is applied on a new thread, acting as a data thread.
                new Thread(() => dispatcher.ApplyQuote(new QuoteData(new PriceVolumePair(97.4), new PriceVolumePair(97.5)))).Start();
                // Messages are pumped until the first notification arrives or 10 seconds pass.
                for (DateTime end = DateTime.Now.AddSeconds(10); lockFree.Count == 0 && DateTime.Now < end; Thread.Sleep(10))
                {
                    Application.DoEvents();
                }
                // Exactly one notification is expected, and the lock must have been free when it
                // ran.
                CollectionAssert.AreEqual(new[] { true }, lockFree);
            }
        }

        [Test]
        public void DataFlaggedWhileTheNuggetUpdatesIsUpdatedNextTime()
        {
            // Metadata starts dirty; updating it flags new data, as a quote arriving meanwhile does.
            var nugget = new FlaggingNugget();
            nugget.Update();
            nugget.Update();
            // After two calls, UpdateData has run exactly once: the data flag set during the first
            // update is not lost.
            Assert.AreEqual(1, nugget.DataUpdates);
        }

        [Test]
        public void SizeLabelClickedAtOnceFiresItsLink()
        {
            Type type = typeof(SpreadMatrixControl).Assembly.GetType("QUAREVIA.Market.UI.Widget.SpreadMatrix.OrderSizeLabel");
            // Passing true allows the label's non-public constructor.
            using (var label = (Label)Activator.CreateInstance(type, true))
            {
                int clicks = 0;
                label.Size = new Size(40, 20);
                // LinkClicked is a field, so the handler is assigned to it directly.
                type.GetField("LinkClicked").SetValue(label, (EventHandler)((sender, e) => clicks++));
                // Pressed and released without waiting for the system hover delay.
                var args = new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) };
                // The protected mouse handlers are invoked directly, with no real input or hover
                // delay.
                type.GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(label, args);
                type.GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(label, args);
                Assert.AreEqual(1, clicks);
            }
        }

        [Test]
        public void PreviewResizedAfterItsFirstPaintSnapshotsItsWholeArea()
        {
            using (var form = new Form { ClientSize = new Size(300, 240), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
            using (var preview = new SpreadMatrixPreview(SpreadMatrixViewType.Table) { Size = new Size(150, 80) })
            {
                form.Controls.Add(preview);
                form.Show();
                // The preview first paints at 150 x 80.
                pump(TimeSpan.FromSeconds(1));
                // GetBitmap resizes the preview to 394 x 197 before drawing it.
                using (Bitmap bitmap = preview.GetBitmap())
                {
                    // Point (300, 150) lies outside 150 x 80 but inside 394 x 197. A new bitmap
                    // starts transparent, so alpha 255 there means that area was drawn.
                    Assert.AreEqual(255, bitmap.GetPixel(300, 150).A, "the snapshot is drawn beyond the first paint's size");
                }
            }
        }

        [Test]
        public void HeadersCornerMovedToANewLocationIsPaintedThere()
        {
            Type type = typeof(SpreadMatrixControl).Assembly.GetType("QUAREVIA.Market.UI.Widget.SpreadMatrix.TableView.HeadersIntersectionPainter");
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            using (var style = new SpreadMatrixStyle())
            using (var painter = (IDisposable)Activator.CreateInstance(type, true, true, style))
            using (var bitmap = new Bitmap(100, 100))
            {
                type.GetProperty("HeadersOffset", flags).SetValue(painter, new Size(40, 30));
                type.GetProperty("Location", flags).SetValue(painter, new Point(50, 50));
                // The corner is the painter's Location extended by HeadersOffset: (50, 50) plus 40
                // x 30.
                var corner = new Rectangle(50, 50, 40, 30);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The clip rectangle passed in is exactly the corner.
                    type.GetMethod("PaintContent", flags).Invoke(painter, new object[] { new PaintEventArgs(g, corner) });
                }
                // More than one colour inside the corner means lines were drawn there and not only
                // blank background.
                Assert.Greater(countColours(bitmap, corner), 1, "the corner's grid lines are drawn at its location");
            }
        }

        private static void pump(TimeSpan time)
        {
            // Always waits the full time, whatever the window has done.
            DateTime end = DateTime.Now + time;
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static int countColours(Bitmap bitmap, Rectangle area)
        {
            var colours = new System.Collections.Generic.HashSet<int>();
            // Every third pixel is sampled in both directions. The 36 x 48 area at (4, 62) gives
            // 12 columns by 16 rows, so 192 samples.
            for (int x = area.Left; x < area.Right; x += 3)
            {
                for (int y = area.Top; y < area.Bottom; y += 3)
                {
                    colours.Add(bitmap.GetPixel(x, y).ToArgb());
                }
            }
            return colours.Count;
        }

        private sealed class FlaggingNugget : MarketNuggetBase
        {
            public int DataUpdates;
            /// <summary>
            /// Metadata is dirty from the start, so the first Update reaches UpdateMetaData.
            /// </summary>
            public FlaggingNugget() : base("CLEZ7", new Container(), new Control()) { SetDirty(DirtyFlags.MetaData); }
            protected override void UpdateData() { DataUpdates++; }
            /// <summary>
            /// Flagging data while an update is running mirrors a quote arriving mid-update.
            /// </summary>
            protected override void UpdateMetaData() { SetDirty(DirtyFlags.Data); }
            protected override INuggetView GetDefaultView() { return null; }
            protected override INuggetStyle GetDefaultStyle() { return null; }

            /// <summary>
            /// A no-op container that only satisfies the base constructor.
            /// </summary>
            private sealed class Container : INuggetContainer
            {
                public bool IsDisposed { get { return false; } }
                public void Invalidate(INugget nugget) { }
                public void ForEach(Action<INugget> nugget) { }
                public void RegisterNuggetStyle(INuggetStyle style) { }
                public INuggetStyle GetNuggetStyle(Type type) { return null; }
            }
        }
    }
}
